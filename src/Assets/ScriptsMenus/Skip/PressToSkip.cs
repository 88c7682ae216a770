/*
 * Lets the player skip by holding a skip action, optionally only from given devices. Any button
 * press from an allowed device shows a tooltip naming the skip input for one second. Pressing the
 * skip action fills an indicator over _timeToSkip seconds of unscaled time, and releasing it
 * cancels. A full hold sets Skipped and raises OnSkipAsked once. OnEnable sets up the action and
 * the any-button listener, and OnDisable releases them.
 */
using DG.Tweening;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

public class PressToSkip : MonoBehaviour
{
    [Tooltip("If < 0, instant skip.")]
    [SerializeField] private float _timeToSkip = 1.5f;

    private PlayerInputReferenceActionFinder _actionFinder;

    [SerializeField] private InputActionReference _skipReference;

    [Header("References")]
    [SerializeField] private Image _skipIndicator;
    [SerializeField] private TMP_Text _tooltip;

    private InputDevice[] _devices;
    private InputAction _skipAction;

    private System.IDisposable _subscriptionToAnyKey;

    private float _timeStartSkip;
    private bool _startSkip;
    private bool _skipped;

    public System.Action OnSkipAsked;

    public bool Skipped => _skipped;

    private void OnEnable()
    {
        _skipped = false;

        _startSkip = false;
        _timeStartSkip = 0f;

        _actionFinder = new PlayerInputReferenceActionFinder();

        // A new finder is made on each enable and disposed in OnDisable.
        _skipAction = _actionFinder.FindAction(_skipReference);

        _skipAction.performed += OnSkip;
        _skipAction.canceled += OnSkipCanceled;

        // The returned handle is kept so OnDisable can stop this listener.
        _subscriptionToAnyKey = InputSystem.onAnyButtonPress.Call(OnAnyPressed);

        _tooltip.gameObject.SetActive(false);
        _skipIndicator.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        _actionFinder.Dispose();

        _subscriptionToAnyKey.Dispose();
        _subscriptionToAnyKey = null;
    }

    public void SetLimitateToDevice(InputDevice[] devices)
    {
        _devices = devices;
    }

    public void SetColor(Color color)
    {
        _tooltip.color = color;
        _skipIndicator.color = color;
    }

    private bool IsDeviceAllowed(InputDevice device)
    {
        // A null device list means any device may skip.
        return _devices == null || _devices.Contains(device);
    }

    private void OnAnyPressed(InputControl control)
    {
        if (!IsDeviceAllowed(control.device))
        {
            Debug.Log("Device not accepted to skip.");
            return;
        }

        string input = ControlsCode.GetIconBaliseForAll(_skipAction);
        _tooltip.GetLocalizedString().AddOrSetParameter("input", input);
        _tooltip.gameObject.SetActive(true);

        // This restarts the hide timer, so repeated presses keep the tooltip up until one second
        // after the last press; it also stops any other coroutine on this component.
        StopAllCoroutines();
        this.StartCoroutineDoAfterXSec(1f, () =>
        {
            _tooltip.gameObject.SetActive(false);
        });
    }

    private void OnSkip(InputAction.CallbackContext obj)
    {
        if (!IsDeviceAllowed(obj.control.device))
        {
            Debug.Log("Device not accepted to skip.");
            return;
        }

        Debug.Log("On skip asked");

        // A zero or negative hold time skips at once on press, with no indicator.
        if (_timeToSkip <= 0f)
        {
            Skip();
            return;
        }

        _timeStartSkip = 0f;
        _startSkip = true;

        _skipIndicator.gameObject.SetActive(true);
        _skipIndicator.fillAmount = 0f;
    }

    private void OnSkipCanceled(InputAction.CallbackContext context)
    {
        Debug.Log("On skip canceled");
        _startSkip = false;

        if (_skipIndicator)
        {
            _skipIndicator.gameObject.SetActive(false);
        }
    }

    private void Skip()
    {
        _skipped = true;
        OnSkipAsked?.Invoke();
    }

    private void Update()
    {
        // Once skipped, the hold no longer advances, so OnSkipAsked is not raised again until
        // re-enabled.
        if (_skipped)
        {
            return;
        }

        if (_startSkip)
        {
            // Unscaled time keeps the hold working when the time scale is zero; 0.75 s of a 1.5 s
            // hold gives a fill of 0.5.
            _timeStartSkip += Time.unscaledDeltaTime;
            _skipIndicator.fillAmount = _timeStartSkip / _timeToSkip;

            if (_timeStartSkip >= _timeToSkip)
            {
                Skip();
            }
        }
    }
}
