/*
 * Binds the options menu widgets to GlobalSettings and the save data: text and voice language,
 * five volume sliders, display mode, quality, shake toggles and the two reset buttons.
 * ReloadInputs rebuilds the dropdown options and copies the current settings into the widgets
 * while listeners are detached, then reattaches them. It runs on Awake, on every OnEnable, after a
 * save reset and after a settings reset. Widget changes write straight into GlobalSettings, and
 * settings are saved when the panel is disabled.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Contains ui slots of all made at loaded choices. Dispatch data in/out in options save
/// </summary>
public class OptionPanel : MonoBehaviour
{
    [Header("Localization")]

    [SerializeField]
    private TMP_Dropdown _localizationText;

    [SerializeField]
    private TMP_Dropdown _localizationVoice;

    [Header("Audio")]

    [SerializeField]
    private Slider _allVolume;
    [SerializeField]
    private Slider _musicVolume;
    [SerializeField]
    private Slider _soundsVolume;
    [SerializeField]
    private Slider _voicesVolume;
    [SerializeField]
    private Slider _announcerVolume;

    [Header("Screen")]

    [SerializeField]
    private TMP_Dropdown _displayModeDropdown;

    [Header("Other")]

    [SerializeField]
    private TMP_Dropdown _qualityLevel;

    [SerializeField]
    private Toggle _cameraShake;

    [SerializeField]
    private Toggle _gamepadShake;

    [SerializeField]
    private CheatCodeHandler _cheatCodeHandler;

    [Header("Save")]

    [SerializeField]
    private Button _resetSave;

    [SerializeField]
    private Button _resetOptions;

    [SerializeField]
    private ConfirmPopup _resetSaveConfirmPopup;

    [Header("Test stuff")]

    [SerializeField]
    private AudioSource _audioSource;

    /// <summary>
    /// The save-reset subscription lasts for the object's lifetime; OnDestroy removes the same
    /// handler.
    /// </summary>
    private void Awake()
    {
        ReloadInputs();
        SavedInfo.OnSaveResetted += OnSaveResetted;
    }

    private void OnDestroy()
    {
        SavedInfo.OnSaveResetted -= OnSaveResetted;
    }

    private void OnEnable()
    {
        ReloadInputs();
        // Gives keyboard or gamepad navigation a starting point on the first slider.
        _allVolume.Select();
    }

    private void OnDisable()
    {
        // Persists values changed while the panel was open. An open reset-save confirmation is
        // also closed so it cannot outlive the panel.
        GlobalSettings.SaveCurrentValuesIfNeeded();

        if(_resetSaveConfirmPopup.IsDisplayed)
        {
            _resetSaveConfirmPopup.Hide();
		}
    }

    /// <summary>
    /// The order matters. Assigning slider, dropdown and toggle values raises onValueChanged, so
    /// listeners are removed first. Otherwise filling the widgets would call the GlobalSettings
    /// setters and play the test sound. Removing before adding also keeps repeated reloads from
    /// stacking duplicate listeners.
    /// </summary>
    private void ReloadInputs()
    {
        UnregisterToEvents();
        InitializeDropdownValues();
        UpdateValueWithGlobalSettingsValues();
        RegisterToEvents();
    }

    private void FillQualityDropdown()
    {
        _qualityLevel.options = GlobalSettings.GetPossibleQualities().Select(n => new TMP_Dropdown.OptionData() { text = n }).ToList();
    }

    private void FillDisplayModeDropDown()
    {
        // Index 0 is full screen and 1 is windowed. OnDisplayModeChanged and
        // UpdateValueWithGlobalSettingsValues both rely on this order.
        _displayModeDropdown.options = new string[] { LocalizedStringDictionary.DisplayMode_FullScreen, LocalizedStringDictionary.DisplayMode_Windowed }.Select(n => new TMP_Dropdown.OptionData() { text = n }).ToList();
    }

    private void InitializeDropdownValues()
    {
        _localizationText.options = GlobalSettings.GetPossibleLocalesText().Select(str => new TMP_Dropdown.OptionData(str)).ToList();
        // One entry per VoiceLocale value, in EnumUtils order. OnLocaleVoiceSelected maps the
        // index back through the same list, while the initial value casts the enum to int. The two
        // agree only while each value's integer equals its position in that list.
        _localizationVoice.options = EnumUtils.GetValues<VoiceLocale>().Select(v => new TMP_Dropdown.OptionData(v.GetLocalizedString())).ToList();

        FillQualityDropdown();
        FillDisplayModeDropDown();
    }

    private void RegisterToEvents()
    {
        _localizationText.onValueChanged.AddListener(OnLocaleTextSelected);
        _localizationVoice.onValueChanged.AddListener(OnLocaleVoiceSelected);

        _allVolume.onValueChanged.AddListener(OnAllVolumeChanged);
        _musicVolume.onValueChanged.AddListener(OnMusicVolumeChanged);
        _soundsVolume.onValueChanged.AddListener(OnSoundsVolumeChanged);
        _voicesVolume.onValueChanged.AddListener(OnVoicesVolumeChanged);
        _announcerVolume.onValueChanged.AddListener(OnAnnouncerVolumeChanged);

        _displayModeDropdown.onValueChanged.AddListener(OnDisplayModeChanged);

        _cameraShake.onValueChanged.AddListener(OnShakeCameraChanged);
        _gamepadShake.onValueChanged.AddListener(OnShakeGamepadChanged);

        _qualityLevel.onValueChanged.AddListener(OnQualityChanged);

        _resetSave.onClick.AddListener(OnResetSaveClicked);
        _resetOptions.onClick.AddListener(OnResetSettingsClicked);
    }

    private void UnregisterToEvents()
    {
        _localizationText.onValueChanged.RemoveListener(OnLocaleTextSelected);
        _localizationVoice.onValueChanged.RemoveListener(OnLocaleVoiceSelected);

        _allVolume.onValueChanged.RemoveListener(OnAllVolumeChanged);
        _musicVolume.onValueChanged.RemoveListener(OnMusicVolumeChanged);
        _soundsVolume.onValueChanged.RemoveListener(OnSoundsVolumeChanged);
        _voicesVolume.onValueChanged.RemoveListener(OnVoicesVolumeChanged);
        _announcerVolume.onValueChanged.RemoveListener(OnAnnouncerVolumeChanged);

        _displayModeDropdown.onValueChanged.RemoveListener(OnDisplayModeChanged);

        _cameraShake.onValueChanged.RemoveListener(OnShakeCameraChanged);
        _gamepadShake.onValueChanged.RemoveListener(OnShakeGamepadChanged);

        _qualityLevel.onValueChanged.RemoveListener(OnQualityChanged);

        _resetSave.onClick.RemoveListener(OnResetSaveClicked);
        _resetOptions.onClick.RemoveListener(OnResetSettingsClicked);
    }
    private void OnSaveResetted(SavedInfo info)
    {
        ReloadInputs();
    }

    private void UpdateValueWithGlobalSettingsValues()
    {
        _localizationText.value = GlobalSettings.GetCurrentLocaleTextIndex();
        _localizationVoice.value = (int)GlobalSettings.VoiceLocale;

        _allVolume.value = GlobalSettings.AllVolume;
        _musicVolume.value = GlobalSettings.MusicVolume;
        _soundsVolume.value = GlobalSettings.SoundsVolume;
        _voicesVolume.value = GlobalSettings.VoicesVolume;
        _announcerVolume.value = GlobalSettings.AnnouncerVolume;

        _cameraShake.isOn = GlobalSettings.ShakeCamera;
        _gamepadShake.isOn = GlobalSettings.ShakeGamepad;

        _qualityLevel.value = GlobalSettings.GetCurrentQualityIndex();

        // Read from the live screen state rather than from a saved setting.
        _displayModeDropdown.value = Screen.fullScreen ? 0 : 1;
    }

    /// <summary>
    /// Quality and display-mode labels are localized text, so they are refilled in the newly chosen
    /// language.
    /// </summary>
    private void OnLocaleTextSelected(int index)
    {
        GlobalSettings.SetLocaleText(index);

        FillQualityDropdown();
        FillDisplayModeDropDown();
    }

    private void OnLocaleVoiceSelected(int index)
    {
        GlobalSettings.SetVoiceLocale(EnumUtils.GetValues<VoiceLocale>().At(index));
    }

    

    private void OnDisplayModeChanged(int index)
    {
        Screen.fullScreen = index == 0;
    }

    private void OnQualityChanged(int qualityLevelIndex)
    {
        GlobalSettings.SetQuality(qualityLevelIndex);
    }

    private void OnShakeCameraChanged(bool value)
    {
        GlobalSettings.SetShakeCamera(value);
    }

    private void OnShakeGamepadChanged(bool value)
    {
        GlobalSettings.SetShakeGamepad(value);
    }

    private void OnResetSaveClicked()
    {
        // The reset runs only if the popup is confirmed, through OnValidateResetSave.
        _resetSaveConfirmPopup.Display(OnValidateResetSave);
    }

	/// <summary>
	/// Marks the tutorial as started after ResetSave so the flag lands on the fresh save.
	/// Achievements and validated cheat codes are then cleared as well.
	/// </summary>
	private void OnValidateResetSave()
	{
		SavedInfo.ResetSave();
		SavedInfo.Instance.SetTutorialStarted();
        Achievements.AchievementsManager.Instance.EraseSave();
        _cheatCodeHandler.ResetValidatedCodes();
	}

	/// <summary>
	/// Restores defaults, then reloads the widgets so they show those defaults without re-running
	/// the setters.
	/// </summary>
	private void OnResetSettingsClicked()
    {
        GlobalSettings.ResetDefaultValue();
        ReloadInputs();
    }

    /// <summary>
    /// Every volume slider previews with this one clip. The source volume is set directly to the
    /// moved slider's value.
    /// </summary>
    private void PlayTestSound(float volume)
    {
        _audioSource.volume = volume;
        _audioSource.Play();
    }

    private void OnVoicesVolumeChanged(float volume)
    {
        GlobalSettings.SetVoicesVolume(volume);
        PlayTestSound(volume);
    }

    private void OnSoundsVolumeChanged(float volume)
    {
        GlobalSettings.SetSoundsVolume(volume);
        PlayTestSound(volume);
    }

    private void OnAnnouncerVolumeChanged(float volume)
    {
        GlobalSettings.SetAnnouncerVolume(volume);
        PlayTestSound(volume);
	}

    private void OnMusicVolumeChanged(float volume)
    {
        GlobalSettings.SetMusicVolume(volume);
        PlayTestSound(volume);
    }

    private void OnAllVolumeChanged(float volume)
    {
        GlobalSettings.SetAllVolume(volume);
        PlayTestSound(volume);
    }
}
