/*
 * Keeps the press-to-join text showing icons for every binding of the choose action, and refreshes
 * it on enable and on any device change so newly connected controllers appear.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(TMPro.TMP_Text))]
public class SelectionPressToJoinText : MonoBehaviour
{
    private void OnEnable()
    {
        UpdateControls();

        // Removed again in OnDisable, so disabled texts stop refreshing.
        InputSystem.onDeviceChange += OnDeviceChange;
    }
    private void OnDisable()
    {
        InputSystem.onDeviceChange -= OnDeviceChange;
    }
    private void OnDeviceChange(InputDevice device, InputDeviceChange change)
    {
        UpdateControls();
    }

    private void UpdateControls()
    {
        using PlayerActions actions = new();
        // A temporary PlayerActions is built only to read bindings and is disposed when the method
        // ends.
        string enterControls = ControlsCode.GetIconBaliseForAll(actions.CharacterSelectionMenu.ChooseCharacter);
        
        GetComponent<TMPro.TMP_Text>().GetLocalizedString().AddOrSetParameter("input", enterControls);
    }
}
