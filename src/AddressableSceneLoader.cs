/*
 * Loads a scene from an Addressables asset reference as the single scene, and can hold it loaded
 * but inactive until told to activate. Load is a coroutine that stores the operation handle.
 * GetProgress and LoadOnGoing read that handle. ActivateLoadingScene sets the flag that Load polls
 * once loading has finished.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

public class AddressableSceneLoader : ISceneLoader
{
    private AssetReference _scene;
    /// <summary>
    /// Null until Load runs, so GetProgress and LoadOnGoing can tell a load that has not started
    /// from one that is running.
    /// </summary>
    private AsyncOperationHandle<SceneInstance>? _addressableAsyncOperationHandle;
    private bool _startAtTheEndOfLoad;

    public AddressableSceneLoader(AssetReference assetReference)
    {
        _scene = assetReference;
    }

    public void Dispose()
    {
    }

    public float GetProgress()
    {
        // -1 means Load has not been called yet; otherwise this is the handle's PercentComplete,
        // from 0 to 1.
        if (!_addressableAsyncOperationHandle.HasValue) { return -1; }
        return _addressableAsyncOperationHandle.Value.PercentComplete;
    }

    public IEnumerator Load(bool activateOnFinish)
    {
        Debug.Log($"Start loading {_scene}...");
        _startAtTheEndOfLoad = activateOnFinish;
        _addressableAsyncOperationHandle = _scene.LoadSceneAsync(LoadSceneMode.Single, activateOnFinish);
        // The coroutine waits here on the handle until the Addressables operation completes or
        // fails.
        yield return _addressableAsyncOperationHandle;
        if (_addressableAsyncOperationHandle.Value.Status == AsyncOperationStatus.Failed)
        {
            Debug.LogError($"Scene adressable load failed: {_addressableAsyncOperationHandle.Value.OperationException}");
            yield break;
        }
        Debug.Log($"Loading finished. Wait for activation.");
        // When activateOnFinish was false, this polls once per frame until ActivateLoadingScene
        // sets the flag; with true the loop is skipped.
        while (!_startAtTheEndOfLoad)
        {
            yield return 0;
        }
        Debug.Log($"Activation of scene {_scene}");
        _addressableAsyncOperationHandle.Value.Result.ActivateAsync();
    }

    public void ActivateLoadingScene()
    {
        _startAtTheEndOfLoad = true;
    }

    public void ActivateSceneNow()
    {
        throw new System.Exception("Can't be done with adressable.");
    }

    public bool LoadOnGoing()
    {
        // Status None means the operation has neither succeeded nor failed yet.
        return _addressableAsyncOperationHandle.HasValue && _addressableAsyncOperationHandle.Value.Status == AsyncOperationStatus.None;
    }

    public string InfoString()
    {
        return $"AddressableSceneLoader for {_scene}";
    }
}
