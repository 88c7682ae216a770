/*
 * Shows a loading canvas once activation is requested and, while loading runs, writes the progress
 * as a percentage.
 */
using TMPro;
using UnityEngine;

public class SceneLoaderUI : MonoBehaviour
{
    [SerializeField] private SceneLoader _sceneLoader;

    [SerializeField] private GameObject _canvas;
    [SerializeField] private TMP_Text _text;

    private void Awake()
    {
        // Covers the case where activation was already requested before this Awake ran, so the
        // event would not fire again.
        if (_sceneLoader.ActivateAsked)
        {
            _canvas.SetActive(true);
        }
        else
        {
            _sceneLoader.OnActivateSceneAsked += OnActivateSceneAsked;
        }
    }

    private void Update()
    {
        if (_canvas.activeSelf && _sceneLoader.LoadOnGoing())
        {
            float progressPercent = _sceneLoader.GetProgress() * 100f;
            // A progress of 0.4567 becomes "45.67%"; trailing zeros are dropped, so 0.9 shows
            // "90%".
            _text.text = progressPercent.ToString("0.##") + "%";
        }
    }

    private void OnActivateSceneAsked()
    {
        if (!_sceneLoader.LoadOnGoing() || _sceneLoader.GetProgress() <= 1f)
        {
            _canvas.SetActive(true);
        }
    }
}
