/*
 * Fills the localized validate, cancel and navigate hints with icons for every binding of the
 * character selection actions each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.Localization;

public class SelectionControls : MonoBehaviour
{
    [SerializeField] private TMPro.TMP_Text _validate;
    [SerializeField] private TMPro.TMP_Text _cancel;
    [SerializeField] private TMPro.TMP_Text _navigate;

    private void OnEnable()
    {
        using PlayerActions actions = new();

        // The temporary actions are disposed when OnEnable returns; only the icon strings are
        // kept.
        _validate.GetLocalizedString().AddOrSetParameter("validate", 
            ControlsCode.GetIconBaliseForAll(actions.CharacterSelectionMenu.ChooseCharacter));
        _cancel.GetLocalizedString().AddOrSetParameter("cancel",
            ControlsCode.GetIconBaliseForAll(actions.CharacterSelectionMenu.Cancel));
        // Navigate shows the previous and next icons separated by a comma.
        _navigate.GetLocalizedString().AddOrSetParameter("navigate", 
            string.Concat(ControlsCode.GetIconBaliseForAll(actions.CharacterSelectionMenu.PreviousCharacter),
                          ", ",
                          ControlsCode.GetIconBaliseForAll(actions.CharacterSelectionMenu.NextCharacter)));
    }
}
