/*
 * Calls ActivateScene on the assigned scene loader. It runs once in Awake, or, when the flag is
 * set, on every OnEnable instead.
 */
using UnityEngine;

public class ActivateSceneOfSceneLoaderAtAwake : MonoBehaviour
{
    [SerializeField]
    private SceneLoader _sceneLoader;
    [SerializeField]
    private bool _onEnable;

    private void Awake()
    {
        if (!_onEnable)
        {
            _sceneLoader.ActivateScene();
        }
    }

    private void OnEnable()
    {
        if (_onEnable)
        {
            _sceneLoader.ActivateScene();
        }
    }

    
}
