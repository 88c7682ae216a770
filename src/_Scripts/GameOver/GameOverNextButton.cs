/*
 * Handles the Next button after game over. A first victory on the current difficulty shows the
 * credits, which load the menu themselves. Any other case goes straight to the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverNextButton : MonoBehaviour
{
    [SerializeField] private GameOverScene _gameoverScene;
    [SerializeField] private GameOverCredits _gameOverCredits;
    [SerializeField] private SceneLoader _menuSceneLoader;

    private void Awake()
    {
        // Needs a Button on the same object. The listener is registered once, when the object
        // awakes.
        GetComponent<Button>().onClick.AddListener(OnClickOnNext);
    }

    private void OnClickOnNext()
    {
        if (_gameoverScene.IsFirstVictoryForDifficulty)
        {
            _gameOverCredits.gameObject.SetActive(true);
        }
        else
        {
            _menuSceneLoader.ActivateScene();
        }
    }
}
