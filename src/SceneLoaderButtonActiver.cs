/*
 * Wires a UI button so each click asks the assigned SceneLoader to activate its scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneLoaderButtonActiver : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private SceneLoader _sceneLoader;

    private void Awake()
    {
        _button.onClick.AddListener(() => _sceneLoader.ActivateScene());
    }
}
