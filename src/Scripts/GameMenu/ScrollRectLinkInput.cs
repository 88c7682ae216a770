/*
 * Scrolls a ScrollRect from four input actions, resolved through PlayerInputReferenceActionFinder
 * on enable. Each frame the pressed direction moves either normalizedPosition or the content's
 * position, scaled by unscaled time so it still works when timeScale is 0. Devices given to
 * SetDevices are kept and reapplied each time a new finder is made.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRectLinkInput : MonoBehaviour
{
    [SerializeField] private float speed = 0.1f;

    [SerializeField] private InputActionReference _leftReference;
    [SerializeField] private InputActionReference _rightReference;
    [SerializeField] private InputActionReference _upReference;
    [SerializeField] private InputActionReference _downReference;

    private PlayerInputReferenceActionFinder _actionFinder;
    private InputAction _leftAction;
    private InputAction _rightAction;
    private InputAction _upAction;
    private InputAction _downAction;

    /// <summary>
    /// if true, scroll speed will depends on the size of the content.
    /// </summary>
    [SerializeField, Tooltip("If true, scroll speed will depends on the size of the content.")]
    private bool _useNormalizedPosition;

    /// <summary>
    /// Kept so devices set while disabled are applied when OnEnable creates the next finder.
    /// </summary>
    private IEnumerable<InputDevice> _devices;

    private ScrollRect _scrollRect;

    private void Awake()
    {
        _scrollRect = GetComponent<ScrollRect>();
    }

    private void OnEnable()
    {
        // A new finder per enable, since OnDisable disposes the previous one.
        _actionFinder = new PlayerInputReferenceActionFinder();

        if (_upReference)
            _upAction = _actionFinder.FindAction(_upReference, true);

        if (_leftReference)
            _leftAction = _actionFinder.FindAction(_leftReference, true);

        if (_rightReference)
            _rightAction = _actionFinder.FindAction(_rightReference, true);

        if (_downReference)
            _downAction = _actionFinder.FindAction(_downReference, true);

        if (_devices != null)
            _actionFinder.SetDevices(_devices);
    }

    private void OnDisable()
    {
        _actionFinder?.Dispose();
        _actionFinder = null;
    }
    
    void Update()
    {
        // Each pressed action overwrites movement rather than adding to it. Only one direction
        // applies per frame, with priority down, up, right, left.
        Vector2 movement = Vector2.zero;
        
        if (_leftAction != null && _leftAction.IsPressed())
        {
            // Content moves opposite to the pressed direction: left shifts it right, revealing
            // what lies to the left.
            movement = Vector2.right * speed * Time.unscaledDeltaTime;
        }
        
        if (_rightAction != null && _rightAction.IsPressed())
        {
            movement = Vector2.left * speed * Time.unscaledDeltaTime;
        }
        
        if (_upAction != null && _upAction.IsPressed())
        {
            movement = Vector2.down * speed * Time.unscaledDeltaTime;
        }
        
        if (_downAction != null && _downAction.IsPressed())
        {
            movement = Vector2.up * speed * Time.unscaledDeltaTime;
        }

        // In normalized mode, speed is a fraction of the scroll range per second, so the pixel
        // speed grows with the content size.
        if (_useNormalizedPosition)
        {
            _scrollRect.normalizedPosition += movement;
            return;
        }
        
        var content = _scrollRect.content;
        // Moves the content's world position by speed units per second.
        content.position += movement.ToVector3WithZ0();
    }

    public void SetDevices(IEnumerable<InputDevice> devices)
    {
        // Stored even while disabled and applied now only when a finder exists.
        _devices = devices;
        
        if (_actionFinder != null)
            _actionFinder.SetDevices(devices);
    }
}
