/*
 * Scrolls the credits up from just below the visible area. It moves faster while any speed-up
 * input is held. Once the content has moved past the top, it activates the menu scene and removes
 * itself.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public class GameOverCredits : MonoBehaviour
{
    [SerializeField] private RectTransform _content;
    [SerializeField] private SceneLoader _menuSceneLoader;
    [SerializeField] private float _speed = 200;
    [SerializeField] private float _speedUpSpeed = 400;
    [SerializeField] private InputActionReference[] _speedupReferences;
    private PlayerInputReferenceActionFinder _actionFinder;
    private InputAction[] _actions;
    private void Awake()
    {
        // The content starts one view-height below, so the credits enter from the bottom.
        _content.anchoredPosition = new Vector2(0, -transform.ToRectTransform().rect.size.y);

        _actionFinder = new PlayerInputReferenceActionFinder();
        _actions = _actionFinder.FindActions(_speedupReferences, true).ToArray();
    }
    private void OnDestroy()
    {
        _actionFinder?.Dispose();
    }
    private void Update()
    {
        // This gives 200 units per second normally, and 400 while any speed-up action is pressed.
        float speed = _actions.Any(a => a.IsPressed()) ? _speedUpSpeed : _speed;
        _content.anchoredPosition += Vector2.up * speed * Time.deltaTime;

        float margin = 10;
        // With content 1500 units tall, scrolling ends once the y position reaches 1510.
        if (_content.anchoredPosition.y >= _content.rect.size.y + margin)
        {
            _menuSceneLoader.ActivateScene();
            // Only this component is removed, so the menu scene is activated just once.
            Destroy(this);
        }
    }
}
