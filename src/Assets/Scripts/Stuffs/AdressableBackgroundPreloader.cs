/*
 * Keeps one persistent object that starts loading every addressable GameObject labelled
 * PreLoadOnBackground at startup and logs when loading completes. Duplicates found in Awake are
 * destroyed immediately, and the surviving object outlives scene loads. The load handle is held in
 * a static field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class AdressableBackgroundPreloader : MonoBehaviour
{
    private static AsyncOperationHandle<IList<GameObject>> _props;

    private void Awake()
    {
        // The count includes this object, so more than one means another preloader already exists.
        if (FindObjectsOfType<AdressableBackgroundPreloader>().Length > 1)
        {
            Debug.LogError("Should only instanciate one");
            DestroyImmediate(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    IEnumerator Start()
    {
        _props = Addressables.LoadAssetsAsync<GameObject>("PreLoadOnBackground", null);
        _props.Completed += objects =>
        {
            Debug.Log("Props Preloaded");
        };
        // Yielding the handle suspends Start until loading finishes.
        yield return _props;
    }
}
