/*
 * Shows a confirmation popup with OK and Cancel buttons. Each call to Display supplies the OK and
 * Cancel callbacks, and Hide clears them. While the popup is enabled, it registers with
 * UIInputHandler as an input receiver, so the UI cancel action takes the same path as the Cancel
 * button. IsDisplayed gates Hide, so hiding twice plays the hide animation only once.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class ConfirmPopup : MonoBehaviour, IUIInputEventReceiver
{
    [SerializeField] Button _okButton;
    [SerializeField] Button _cancelButton;
    [SerializeField] TweenEffectsPlayer _effectPlayer = default;
    [SerializeField] bool _hideOnOk;

    Action _actionOnOK;
    Action _actionOnCancel;

    public bool IsDisplayed { get; private set; }

    void Awake()
    {
        _okButton.onClick.AddListener(OnOKClick);
        _cancelButton.onClick.AddListener(OnCancelClick);
    }

    void OnEnable()
    {
        UIInputHandler.Instance.Enqueue(this);
    }

    void OnDisable()
    {
        UIInputHandler.Instance?.Dequeue(this);
        _effectPlayer.CompleteOnGoingAnimationsIfAny();
    }

    /// <summary>
    /// Calling this while the popup is already displayed only logs a warning. The entry animation
    /// replays and the new callbacks replace the old ones.
    /// </summary>
    public void Display(Action onOk, Action onCancel = null)
    {
        if (IsDisplayed)
        {
            Debug.LogWarning(gameObject.GetFullPath() + " - Popup was already displayed.");
        }

        _effectPlayer.PlayEntryAnimation();
        _actionOnOK = onOk;
        _actionOnCancel = onCancel;

        IsDisplayed = true;
    }

    public void Hide()
    {
        if (!IsDisplayed)
        {
            return;
        }

        _effectPlayer.PlayHideAnimation();
        _actionOnOK = null;
        _actionOnCancel = null;

        IsDisplayed = false;
    }

    void OnOKClick()
    {
        if (_actionOnOK == null)
        {
            Debug.LogWarning("OK action not defined?");
        }
        _actionOnOK?.Invoke();

        // With _hideOnOk off, the popup stays up and keeps its callbacks, so pressing OK again
        // fires the same action again.
        if (_hideOnOk)
        {
            Hide();
        }
    }

    void OnCancelClick()
    {
        _actionOnCancel?.Invoke();
        Hide();
    }

    /// <summary>
    /// Returns true for every action it receives, whether or not it is the cancel action.
    /// </summary>
    public bool OnInput(InputAction.CallbackContext c)
    {
        if (c.action.id == UIInputHandler.Instance.CancelAction.id)
        {
            OnCancelClick();
        }
        return true;
    }
}
