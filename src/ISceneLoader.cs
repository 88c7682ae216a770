/*
 * A disposable scene loader: Load runs as a coroutine, progress can be polled while it runs, and
 * the loaded scene is activated on request.
 */
using System;
using System.Collections;

public interface ISceneLoader : IDisposable
{
    IEnumerator Load(bool activateOnFinish);

    float GetProgress();

    void ActivateLoadingScene();

    void ActivateSceneNow();

    bool LoadOnGoing();

    string InfoString();
}
