/*
 * Each time the panel is enabled, fills every control label with the binding text for one gameplay
 * action. It then re-triggers layout sizing at the end of the frame so the layout accounts for the
 * new text lengths.
 */
using TMPro;
using UnityEngine;

public class ControlsPanel : MonoBehaviour
{
    [SerializeField] TMP_Text[] _controlTexts;

    void OnEnable()
    {
        System.Func<PlayerInputHandler.InputActionType, string> controlStringFetcher = Globals.Instance.GetControlString;
        string[] controlStrings = {
            controlStringFetcher(PlayerInputHandler.InputActionType.Move),
            controlStringFetcher(PlayerInputHandler.InputActionType.Target),
            controlStringFetcher(PlayerInputHandler.InputActionType.Shoot),
            controlStringFetcher(PlayerInputHandler.InputActionType.Reload),
            controlStringFetcher(PlayerInputHandler.InputActionType.Dash),
            controlStringFetcher(PlayerInputHandler.InputActionType.Power),
            controlStringFetcher(PlayerInputHandler.InputActionType.DisplayMinimap)
        };

        // Labels are matched to actions by position. They must be ordered Move, Target, Shoot,
        // Reload, Dash, Power, DisplayMinimap, and there can be at most seven of them.
        for (int i = 0; i < _controlTexts.Length; i++)
        {
            _controlTexts[i].text = controlStrings[i];
        }

        CoroutineUtils.StartCoroutineDoAtTheEndOfFrame(this, () => transform.TriggerUpdateSizingOnChildren());
    }
}
