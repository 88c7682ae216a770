/*
 * On Awake, enables one of two scene loaders. It picks the normal game loader once saved info says
 * the tutorial was started, otherwise the tutorial loader.
 */
using UnityEngine;

public class InitialSceneLoader : MonoBehaviour 
{
    [SerializeField]
    private SceneLoader _normalGameSceneLoader;

    [SerializeField]
    private SceneLoader _tutoSceneLoader;
    
    private void Awake()
    {
        SceneLoader loader;
        if (SavedInfo.Instance.IsTutorialStarted)
        {
            loader = _normalGameSceneLoader;
        }
        else
        {
            loader = _tutoSceneLoader;
        }
        loader.gameObject.SetActive(true);
    }
}
