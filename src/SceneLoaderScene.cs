/*
 * Run stores a loader in a static field and loads the loading-screen scene; this component's Awake
 * there hands the loader to an inactive SceneLoader through Init.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoaderScene : MonoBehaviour
{
    [SerializeField] private SceneLoader _sceneLoader;
    private static ISceneLoader _iSceneLoader;

    public static void Run(ISceneLoader sceneLoader)
    {
        Debug.Log($"Change scene to load : {sceneLoader.InfoString()}.");
        _iSceneLoader = sceneLoader;
        SceneManager.LoadScene("LoadingScreenScene");
    }

    private void Awake()
    {
        _sceneLoader.Init(_iSceneLoader);
    }
}
