/*
 * Runs the difficulty menu. It keeps exactly one DifficultySelectionButton highlighted, mirrors it
 * in the background colour, the name, details and best-time recap, and stores it in GlobalSettings
 * on apply. Button clicks, tab-switch actions and left-stick actions all go through
 * OnDifficultyChange. The chosen index lives in a static field, so reopening the menu restores the
 * last choice.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Localization;
using DG.Tweening;
using TMPro;
using UnityEngine.Localization.Settings;
using System.Resources;
using UnityEngine.InputSystem;
using UnityEngine.Localization.Components;

public class DifficultySelection : MonoBehaviour
{
    [SerializeField]
    private Transform _buttonParent;
    [SerializeField]
    private GameObjectsActiver _activersWhenClick;
    [SerializeField]
    private GameObjectsActiver _onDifficultyChosen;
    private DifficultySelectionButton _selectedDifficultyButton;
    [SerializeField]
    private Button _applyButton;
    [SerializeField]
    private AudioClip _soundOnDifficultyChange;
    [SerializeField]
    private GameObject _recapPanel;
    [SerializeField]
    private TMP_Text _difficultyChosenText;
    [SerializeField]
    private TMP_Text _recapText;
    [SerializeField]
    private TMP_Text _recordText;
    [SerializeField]
    private DifficultySelectionButton _defaultButton;
    /// <summary>
    /// Static, so it survives this component being destroyed and recreated for as long as the
    /// program runs. Null until a difficulty has been chosen at least once.
    /// </summary>
    private static int? _lastSelectedButton;
    [SerializeField]
    private Button _selectButton;
    [SerializeField]
    private Image _backgroundImage;
    /// <summary>
    /// Indexed by each button's position among the children of _buttonParent, so it needs at least
    /// one colour per button in that order.
    /// </summary>
    [SerializeField]
    private Color[] _difficultiesColors;
    private DifficultySelectionButton[] _difficultyButtons;
    private PlayerActions _playerActions;

    private void Awake()
    {
        _applyButton.onClick.AddListener(OnApplyClicked);
        // Child order here sets the array positions used by the colours array and by
        // _lastSelectedButton.
        _difficultyButtons = _buttonParent.GetComponentsInChildren<DifficultySelectionButton>();
        foreach (var button in _difficultyButtons)
        {
            button.OnSelected += OnDifficultyChange;
        }
        _playerActions = new PlayerActions();
        _playerActions.AdvancedUIActions.SwitchTabLeft.performed += (_) => SwitchDifficulty(-1);
        _playerActions.AdvancedUIActions.LeftStickLeft.performed += (_) => SwitchDifficulty(-1);
        _playerActions.AdvancedUIActions.SwitchTabRight.performed += (_) => SwitchDifficulty(1);
        _playerActions.AdvancedUIActions.LeftStickRight.performed += (_) => SwitchDifficulty(1);
    }
    private void OnEnable()
    {
        _playerActions.AdvancedUIActions.Enable();
        // Clears the current selection so the guard in OnDifficultyChange does not skip
        // re-selecting a button; the buttons' own OnDisable already removed their highlight when
        // the menu was hidden.
        _selectedDifficultyButton = null;
        // Falls back to the default button when nothing was stored yet, or when the stored index
        // no longer fits the current button count.
        if (_lastSelectedButton.HasValue && _difficultyButtons.IndexIsInArray(_lastSelectedButton.Value))
        {
            OnDifficultyChange(_difficultyButtons[_lastSelectedButton.Value]);
        }
        else
        {
            OnDifficultyChange(_defaultButton);

        }
    }

    private void OnDisable()
    {
        _playerActions.AdvancedUIActions.Disable();
    }
    private void OnDifficultyChange(DifficultySelectionButton difficultySelectionButton)
    {
        // Choosing the already selected button does nothing, so it does not replay the sound,
        // animation or announcer line.
        if (_selectedDifficultyButton == difficultySelectionButton)
        {
            return;
        }

        // Stores the array position, not the button's serialized Index, so the restore in OnEnable
        // and the colour lookup both use child order.
        int index = _difficultyButtons.IndexOf(difficultySelectionButton);
        _lastSelectedButton = index;

        _backgroundImage.color = _difficultiesColors[index];
        if (_selectedDifficultyButton)
        {
            _selectedDifficultyButton.SetAsNotSelected();
        }
        Debug.Log("Difficulty selected " + difficultySelectionButton.gameObject.GetFullPath());
        _selectedDifficultyButton = difficultySelectionButton;
        _selectedDifficultyButton.SetAsSelected();
        _difficultyChosenText.SetLocalizedString(difficultySelectionButton.GameDifficulty.LocalizedName);
        _recapText.text = _selectedDifficultyButton.GameDifficulty.GetLocalizedDetails();
        var bestTimeRecord = SavedInfo.Instance.GetBestTimeForDifficulty(difficultySelectionButton.GameDifficulty);
        // With no stored best time, the record text is set to null.
        if (bestTimeRecord != null)
        {
            var record = new LocalizedString("Default", "GAMEOVER_CURRENT_RECORD");
            record.AddOrReplaceParameter("value", bestTimeRecord);
            _recordText.SetLocalizedString(record);
        }
        else
        {
            _recordText.SetLocalizedString(null);
        }

        _recapPanel.GetComponent<TweenEffectsPlayer>().DoAnimation("change");
        GlobalSounds.Instance.UISounds.PlayImportantSound(_soundOnDifficultyChange);
    }
    private void OnApplyClicked()
    {
        // Runs the click activators before the difficulty check, so they run even when the
        // exception below is thrown.
        _activersWhenClick.Apply();

        // Unity's bool conversion on the assigned difficulty asset: a missing asset stops the flow
        // with an exception instead of storing null.
        if (_selectedDifficultyButton.GameDifficulty)
        {
            GlobalSettings.GameDifficulty = _selectedDifficultyButton.GameDifficulty;
            _onDifficultyChosen.Apply();
        }
        else
        {
            throw new InvalidOperationException("The selected difficulty button has no difficulty.");
        }
    }

    private void SwitchDifficulty(int offset)
    {
        // Steps from the button's serialized Index and reduces the result with mod over the button
        // count. With four buttons, Index 3 plus 1 gives 4 mod 4 = 0.
        int nextIndex = (_selectedDifficultyButton.Index + offset).mod(_difficultyButtons.Length);
        DifficultySelectionButton nextButton = _difficultyButtons[nextIndex];
        OnDifficultyChange(nextButton);
    }
}
