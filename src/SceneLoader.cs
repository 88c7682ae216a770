/*
 * Inspector-driven front end that creates and drives a scene loader. It builds a plain scene
 * loader (by name) or an Addressables one, unless a loader was injected through Init. Start can
 * begin loading at once or hand the loader to a separate loading scene. ActivateScene later
 * triggers the switch in one of four ways, chosen by the preload, async and other-scene options.
 * ActivateScene, and Start when loadWhenFinish is set, end in ActivateInit. ActivateInit destroys
 * the listed objects, sets ActivateAsked and raises OnActivateSceneAsked for listeners such as a
 * progress UI.
 */
using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public enum SceneKind
    {
        Normal,
        Adressable
    }
    public bool ActivateAsked { get; private set; }

    [SerializeField, Tooltip("Start loading once this gameobject is active.")] 
    private bool _preload = true;

    [SerializeField] private SceneKind _sceneKind;
    [SerializeField, Scene, ShowIf(nameof(_sceneKind), SceneKind.Normal)] private string _sceneName;
    [SerializeField, ShowIf(nameof(_sceneKind), SceneKind.Adressable)] private AssetReference _adressableScene;
    [SerializeField] private bool _startInOtherScene = false;

    [SerializeField, Tooltip("If preload => will change scene at the moment it finish."), ShowIf(nameof(_preload))] 
    private bool _loadWhenFinish = false;

    [SerializeField, Tooltip("Don't freeze game. Better if used with SceneLoaderUI"), HideIf(nameof(_preload))] 
    private bool _asyncLoad;

    [SerializeField] private UnityEngine.Object[] _destroyOnActivate;
    private ISceneLoader _sceneLoader;
    private PerformanceBooster.FastLoadHandler _fastLoader;
    public event Action OnActivateSceneAsked;

    /// <summary>
    /// Must be called while the GameObject is inactive, before Start has run; activating it
    /// afterwards lets Start find the injected loader and skip building one from the serialized
    /// fields.
    /// </summary>
    public void Init(ISceneLoader iSceneLoader)
    {
        if (gameObject.activeInHierarchy)
        {
            Debug.LogError("Should be inactive to not call Start without arguments");
        }
        _sceneLoader = iSceneLoader;
        gameObject.SetActive(true);
    }

    private void Start()
    {
        if (_sceneLoader == null)
        {
            switch (_sceneKind)
            {
                case SceneKind.Normal:
                    _sceneLoader = new NormalSceneLoader(_sceneName);
                    break;
                case SceneKind.Adressable:
                    _sceneLoader = new AddressableSceneLoader(_adressableScene);
                    break;
                default:
                    throw new NotImplementedEnumException(_sceneKind);
            }
        }
        if (_preload)
        {
            // The loader is handed to the loading scene instead of being run here.
            if (_startInOtherScene) // we don't preload but we directly start load
            {
                StartInOtherScene();
            }
            else
            {
                StartCoroutine(AsyncLoad(_loadWhenFinish));
                // With loadWhenFinish the load activates the scene itself when done, so activation
                // is reported right away.
                if (_loadWhenFinish)
                {
                    ActivateInit();
                }
            }
        }
    }

    private void ActivateInit()
    {
        Debug.Log("Destroy unwanted objects on load");
        if (_destroyOnActivate != null)
        {
            foreach (UnityEngine.Object obj in _destroyOnActivate)
            {
                GameObjectFactory.Destroy(obj);
            }
        }
        Debug.Log("Trigger activate asked callbacks");
        ActivateAsked = true;
        OnActivateSceneAsked?.Invoke();
    }

    private void OnDestroy()
    {
        if (_sceneLoader != null)
        {
            _sceneLoader.Dispose();
        }
        // Stops any load coroutine that AsyncLoad started, since it runs on this component.
        StopAllCoroutines();
        _fastLoader?.Dispose();
    }

    private IEnumerator AsyncLoad(bool loadWhenFinish)
    {
        return _sceneLoader.Load(loadWhenFinish);
    }

    public void ActivateScene()
    {
        Debug.Log("Activating scene...");
        // The handle is kept so OnDestroy can dispose it.
        _fastLoader = PerformanceBooster.StartFastLoad();
        // Checks run in this order: loading scene first, then a preloaded load waiting for
        // permission, then a new async load that activates on finish, and otherwise a synchronous
        // load, which throws for Addressables scenes.
        if (_startInOtherScene)
        {
            StartInOtherScene();
        }
        else if (_preload)
        {
            _sceneLoader.ActivateLoadingScene();
        }
        else if (_asyncLoad)
        {
            StartCoroutine(AsyncLoad(true));
        }
        else
        {
            _sceneLoader.ActivateSceneNow();
        }
        ActivateInit();
    }

    private void StartInOtherScene()
    {
        SceneLoaderScene.Run(_sceneLoader);
    }

    /// <summary>
    /// Both forwarders need Start or Init to have set the loader first.
    /// </summary>
    public bool LoadOnGoing()
    {
        return _sceneLoader.LoadOnGoing();
    }

    public float GetProgress()
    {
        return _sceneLoader.GetProgress();
    }
}
