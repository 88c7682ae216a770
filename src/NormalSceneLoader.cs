/*
 * Loads a build scene by name through SceneManager as the single scene. It either activates the
 * scene as soon as it is ready or holds it until ActivateLoadingScene allows activation. The
 * AsyncOperation created by Load is shared state that GetProgress, LoadOnGoing,
 * ActivateLoadingScene and Dispose all act on, so Load must run first on the async path.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NormalSceneLoader : ISceneLoader
{
    private string _sceneName;
    /// <summary>
    /// Set once by Load; a second Load call finds it non-null and returns without starting another
    /// load.
    /// </summary>
    private AsyncOperation _sceneActivationTask;

    public NormalSceneLoader(string name)
    {
        _sceneName = name;
    }

    public void Dispose()
    {
        if (_sceneActivationTask != null && !_sceneActivationTask.isDone)
        {
            Debug.Log($"Try stop scene loading of {_sceneName}. (doesn't seems to work)");
            // Lowers the priority of the pending load and drops the reference, so LoadOnGoing and
            // GetProgress then report as if nothing had started.
            _sceneActivationTask.priority = -999;
            _sceneActivationTask = null;
        }
    }

    public float GetProgress()
    {
        if (_sceneActivationTask == null) return -1;
        return _sceneActivationTask.progress;
    }

    public IEnumerator Load(bool activateOnFinish)
    {
        if (_sceneActivationTask != null)
        {
            Debug.LogWarning("Ignore cause loading already started");
            yield break;
        }
        Debug.Log($"Start async load of {_sceneName}. Scene activation allowed: {activateOnFinish}");
        _sceneActivationTask = SceneManager.LoadSceneAsync(_sceneName, LoadSceneMode.Single);
        // With false, Unity keeps the operation near 0.9 progress with isDone false until
        // allowSceneActivation becomes true, so the loop below keeps waiting.
        _sceneActivationTask.allowSceneActivation = activateOnFinish;
        while (!_sceneActivationTask.isDone)
        {
            yield return null;
        }
        yield return null;
    }

    public void ActivateLoadingScene()
    {
        if (_sceneActivationTask == null)
        {
            throw new InvalidOperationException("You didn't call load first");
        }
        _sceneActivationTask.allowSceneActivation = true;
        // Raises the priority so the newly allowed activation is scheduled ahead of other pending
        // async operations.
        _sceneActivationTask.priority = 999;
    }

    public void ActivateSceneNow()
    {
        if (_sceneActivationTask != null)
        {
            Debug.LogError("! task on going: can introduce bugs !!");
        }
        // Synchronous load by name that replaces the current scenes, independent of any async
        // task.
        SceneManager.LoadScene(_sceneName, LoadSceneMode.Single);
    }

    public bool LoadOnGoing()
    {
        return _sceneActivationTask != null && !_sceneActivationTask.isDone;
    }

    public string InfoString()
    {
        return $"NormalSceneLoader for {_sceneName}";
    }
}
