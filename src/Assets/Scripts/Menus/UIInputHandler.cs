/*
 * Dispatches the Cancel and ResetSettings UI actions to a stack of receivers. The most recently
 * enqueued receiver is asked first, and the first one that returns true stops the dispatch.
 * UIInputEventReceiver adapts a delegate to the interface and returns false when no delegate is
 * set. The handler publishes itself as Instance while enabled and builds fresh actions and an
 * empty receiver list on each enable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public interface IUIInputEventReceiver
{
    public bool OnInput(InputAction.CallbackContext context);
}

public class UIInputEventReceiver : IUIInputEventReceiver
{
    public Func<InputAction.CallbackContext, bool> OnInputed;

    public bool OnInput(InputAction.CallbackContext context)
    {
        return OnInputed != null && OnInputed(context);
    }
}

public class UIInputHandler : MonoBehaviour
{
    public static UIInputHandler Instance { get; private set; }

    private List<IUIInputEventReceiver> _recevers;
    private PlayerActions _actions;

    public InputAction CancelAction => _actions.AdvancedUIActions.Cancel;
    public InputAction ResetSettingsAction => _actions.AdvancedUIActions.ResetSettings;

    private void OnEnable()
    {
        Instance = this;
        // Re-enabling drops every receiver queued earlier.
        _recevers = new List<IUIInputEventReceiver>();
        _actions = new PlayerActions();
        _actions.AdvancedUIActions.Cancel.performed += OnInput;
        _actions.AdvancedUIActions.ResetSettings.performed += OnInput;
        _actions.AdvancedUIActions.Enable();
    }

    private void OnDisable()
    {
        if (Instance == this)
        {
            Instance = null;
        }
        _actions?.Dispose();
    }

    private void OnInput(InputAction.CallbackContext context)
    {
        // Walking backwards serves the last receiver first. Example: with A then B queued, if B
        // returns true, A never sees the input.
        for (int i = _recevers.Count - 1; i >= 0; i--)
        {
            if (_recevers[i].OnInput(context))
            {
                return;
            }
        }
    }

    public void Enqueue(IUIInputEventReceiver eventReceiver)
    {
        _recevers.Add(eventReceiver);
    }

    public void Dequeue(IUIInputEventReceiver eventReceiver)
    {
        // Removes only the first matching entry, so a receiver enqueued twice remains once.
        _recevers.Remove(eventReceiver);
    }
}
