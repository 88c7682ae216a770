/*
 * Lets an input action press a button. While the component is enabled it is queued on
 * UIInputHandler, which calls OnInput, and a match on the referenced action's id invokes the
 * button's onClick as if it had been clicked. On enable it can also prefix the button text with
 * the action's controller icons. It does this through an "input" localization parameter when the
 * text is localized, and otherwise by rewriting the text captured in Awake. OnDisable takes it off
 * the queue.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[DefaultExecutionOrder(-1)]
public class ButtonLinkInput : MonoBehaviour, IUIInputEventReceiver
{
    [SerializeField] private InputActionReference _actionReference = default;

    [SerializeField] private bool _displayControllerInputOnButtonText = default;
    [SerializeField, Tooltip("Especially usefull if we don't want to do anything on the back button if a dropdown is open. Cause users often use the back button to close the dropdown.")]
    private bool _ignoreInputIfDropdownIsOpen = default;

    private Button _button = default;
    /// <summary>
    /// Captured in Awake, before any icon prefix is added, so each enable rebuilds the text from it
    /// instead of stacking prefixes.
    /// </summary>
    private string _buttonInitialText = default;

    private void Awake()
    {
        _button = GetComponent<Button>();
        _buttonInitialText = _button.GetComponentInChildren<TMPro.TMP_Text>().text;
    }

    private void OnEnable()
    {
        using (PlayerInputReferenceActionFinder playerInputReferenceActionFinder = new())
        {
            InputAction inputAction = playerInputReferenceActionFinder.FindAction(_actionReference, false);
            // When the action is not found, the method returns before enqueuing, so this button
            // gets no input until its next enable.
            if (inputAction == null)
            {
                Debug.LogError("Couldn't find " + _actionReference.name);
                return;
            }

            // Hack to simple integration
            if (_displayControllerInputOnButtonText)
            {
                string input = ControlsCode.GetIconBaliseForAll(inputAction, true, true);
                if (!string.IsNullOrEmpty(input))
                {
                    // The separator is added only when icons exist, so an empty icon string leaves
                    // the text without a prefix.
                    input += ": ";
                }

                TMPro.TMP_Text buttonText = _button.GetComponentInChildren<TMPro.TMP_Text>();

                LocalizedString localizedString = buttonText.GetLocalizedString();
                if (localizedString != null)
                {
                    if (!localizedString.TryGetValue("input", out var _))
                    {
                        Debug.LogWarning("No input parameter specified. Specify it with empty as default value and to be sure we have put the default input parameter. Plus that check permit us to be sure we've put {input} in the localized string.");
                    }

                    localizedString.AddOrSetParameter("input", input);
                }
                else
                {
                    Debug.LogWarning(gameObject.GetFullPath() + " - No input parameter. Could not work correctly.");
                    buttonText.text = input + _buttonInitialText;
                }
            }

            UIInputHandler.Instance.Enqueue(this);
        }
    }

    private void OnDisable()
    {
        UIInputHandler.Instance?.Dequeue(this);
    }

    private void OnAction()
    {
        if (_ignoreInputIfDropdownIsOpen)
        {
            GameObject currentSelected = EventSystem.current.currentSelectedGameObject;
            if (currentSelected)
            {
                Dropdown dropdown = currentSelected.GetComponentInParent<Dropdown>();
                // Input is swallowed when the selection is anywhere below a dropdown but is not
                // the dropdown itself, which means one of its open items. A selected closed
                // dropdown still lets the input through.
                if(dropdown != null && currentSelected != dropdown.gameObject)
                {
                    return;
                }

                TMPro.TMP_Dropdown tmpDropdown = currentSelected.GetComponentInParent<TMPro.TMP_Dropdown>();
                if (tmpDropdown != null && currentSelected != tmpDropdown.gameObject)
                {
                    return;
                }
            }
        }

        _button.onClick.Invoke();
    }

    public bool OnInput(InputAction.CallbackContext context)
    {
        if(context.action.id == _actionReference.action.id)
        {
            OnAction();
            // Returning true tells the caller that this receiver matched the action.
            return true;
        }

        return false;
    }
}
