using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.Localization;
using UnityEngine.UI;

/// <summary>
/// Panel display a title (level name) and displaying step of level generation
/// </summary>
public class LevelGeneratorProgressionPanel : MonoBehaviour
{
    /// <summary>
    /// Background image of the panel
    /// </summary>
    [SerializeField]
    private Image _image;
    /// <summary>
    /// Text to display the level generation generated title.
    /// </summary>
    [SerializeField]
    private TMP_Text _title;
    /// <summary>
    /// Text to display the current progression of the level generation.
    /// </summary>
    [SerializeField]
    private TMP_Text _text;

    [Header("Tips")]
    [SerializeField]
    private TMP_Text _tipText;
    [SerializeField]
    private LocalizedString[] _tips;

    private void Awake()
	{
        // _tips must not be empty. The tip count is passed so the returned index falls inside
        // _tips.
        var tip = _tips[SavedInfo.Instance.GetNextTipToDisplay(_tips.Length, false)];
		// This temporary action set is only used to read binding icons, and 'using' disposes it
		// when Awake returns.
		using var playerActions = new PlayerActions();

        // Limits the actions to the selected players' devices so the icons match the controllers
        // in use. Without a selection, devices stay unrestricted.
        if (HeroSelectionSave.Instance && HeroSelectionSave.Instance.GetSelectionInfos().Any())
		{
            playerActions.devices = new ReadOnlyArray<InputDevice>(HeroSelectionSave.Instance.GetSelectionInfos().SelectMany(s => s.InputDevices).ToArray());
		}

        // Fills the tip's named parameters. Each tip may use any of them.
        tip.AddOrReplaceParameter("input_reload", ControlsCode.GetIconBaliseForAll(playerActions.Hero.Reload));
        tip.AddOrReplaceParameter("input_dash", ControlsCode.GetIconBaliseForAll(playerActions.Hero.Dash));
        tip.AddOrReplaceParameter("input_map", ControlsCode.GetIconBaliseForAll(playerActions.AdvancedUIActions.ToggleMinimap));
        tip.AddOrReplaceParameter("crown_pc", 50f);
        _tipText.SetLocalizedString(tip);
    }

    /// <summary>
    /// Change the title to display in the panel
    /// </summary>
    /// <param name="title">The new title to display</param>
    public void SetTitle(LocalizedString title)
	{
        _title.SetLocalizedString(title);
    }

    /// <summary>
    /// Update the text of the panel w.r.t the display string of the generation status
    /// </summary>
    /// <param name="status">The current information about the generation</param>
    public void SetText(Generator2D.GenerationStatus status)
	{
        // A null DisplayString becomes empty, so the percentage can still be shown.
        string text = status.DisplayString ?? "";

        // A Progression of -1 or lower means no measurable progress. Otherwise it is treated as a
        // ratio: 0.456 shows as " (46%)".
        if (status.Progression > -1)
        {
            text += $" ({Mathf.RoundToInt(status.Progression * 100)}%)";
        }

        _text.text = text;
    }
}
