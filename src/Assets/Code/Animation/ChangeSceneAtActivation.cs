/*
 * Each time this component is enabled, logs and loads the chosen scene, replacing the scenes
 * currently loaded.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeSceneAtActivation : MonoBehaviour
{
    [SerializeField]
    [Scene]
    private string _sceneName;

    private void OnEnable()
    {

        Debug.Log("Change scene to " + _sceneName);
        SceneManager.LoadScene(_sceneName);
    }
}
