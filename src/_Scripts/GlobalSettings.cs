/*
 * Holds game-wide settings and enemy balancing as static state. A static constructor loads voice
 * locale, volumes, quality and shake options from PlayerPrefs through the same setters the UI
 * uses, then clears the dirty flag. Afterwards each setter marks settings dirty, and
 * SaveCurrentValuesIfNeeded writes them all back and raises OnSaved. The volume setters also
 * invoke change callbacks so audio listeners update at once. Balancing scales enemy level and
 * health by heroes beyond the first, the current level index and GameDifficulty ratios, and
 * EnemyLevelBalancer rounds scaled levels while carrying the rounding remainder forward.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

/// <summary>
/// Turns raw enemy levels into whole balanced levels and keeps the fraction lost to rounding, so
/// totals over successive calls stay close to the unrounded totals.
/// </summary>
public class EnemyLevelBalancer
{
    /// <summary>
    /// Remainder carried between calls; it is negative when the last rounding went up.
    /// </summary>
    float _surplus = 0;

    public void AddSurplus(float surplus) => _surplus += surplus;

    public int BalanceLevel(float level)
    {
        // The surplus is added before scaling, so it is scaled too. With two heroes and
        // EnemyCountRatio 1, level 6 and surplus 0 give 6.75, which rounds to 7 and leaves -0.25;
        // the next level 6 becomes 5.75 * 1.125 = 6.47, which rounds to 6 and leaves 0.47.
        float balancedLevel = GlobalSettings.RawBalanceLevel(level + _surplus);
        int roundedLevel = Mathf.RoundToInt(balancedLevel);

        // Replaces rather than adds to the surplus, because the old surplus was already folded
        // into balancedLevel.
        _surplus = balancedLevel - roundedLevel;
        return roundedLevel;
    }

    public System.Collections.Generic.List<GameObject> GetEnemiesForLevel(int rawLevel, EnemyPrefabs enemyPrefabs, System.Random random = null, Func<GameObject, bool> selector = null)
    {
        // Balancing first consumes the stored surplus; the balanced value is then passed by
        // reference, and whatever the prefab lookup leaves in level is added to the surplus for
        // the next call.
        int level = BalanceLevel(rawLevel);
        var enemies = enemyPrefabs.GetEnemiesForLevel(ref level, random, selector);

        AddSurplus(level);

        return enemies;
    }
}

public static class GlobalSettings
{
    public const string VoiceLocalePrefKey = "SettingsVoiceLocale";
    public const string VoiceVolumePrefKey = "SettingsVoiceVolume";
    public const string AnnouncerVolumePrefKey = "SettingsAnnouncerVolume";
    public const string SoundsVolumePrefKey = "SoundsSoundsVolume";
    public const string MusicVolumePrefKey = "SettingsMusicVolume";
    public const string AllVolumePrefKey = "SettingsAllVolume";
    public const string QualityPrefKey = "SettingsQuality";
    public const string ShakeCameraPrefKey = "SettingsShakeCamera";
    public const string ShakeGamepadPrefKey = "SettingsShakeGamepad";

    public const float DefaultAllVolume = 1f;
    public const float DefaultVoiceVolume = 0.3f;
    public const float DefaultAnnouncerVolume = 0.6f;
    public const float DefaultSoundsVolume = 0.4f;
    public const float DefaultMusicVolume = 0.8f;
    public const int DefaultQuality = 1;
    public const bool DefaultShakeCamera = true;
    public const bool DefaultShakeGamepad = true;

    public static event Action OnSaved;

    public static Action<float> OnVoicesVolumeChanged;
    public static Action<float> OnAnnouncerVolumeChanged;
    public static Action<float> OnSoundsVolumeChanged;
    public static Action<float> OnMusicVolumeChanged;

    public static VoiceLocale VoiceLocale { get; private set; }

    /// <summary>
    /// Extra enemy level per hero beyond the first; 0.125 adds one level for every eight.
    /// </summary>
    public static float LevelPerAdditionalPlayerRatio = 0.125f;
    public static float HealthPerAdditionalPlayerRatio = 0.4f;
    /// <summary>
    /// Evaluates to 0.0625 extra health ratio per level index per additional hero.
    /// </summary>
    public static float HealthPerLevelPerAdditionalPlayerRatio = (1f / 4) * (1f / 4);
    public static float BossHealthPerAdditionalPlayerRatio = 0.4f * 2;
    public static float ShieldHealthPerLevels = 0.25f;

    public static bool DisplayFog => true;

    /// <summary>
    /// Falls back to DefautlHeroCount when no HeroSelectionSave instance exists; with one hero
    /// AdditionalHeroCount is 0, so every per-player term vanishes.
    /// </summary>
    private static int HeroCount => HeroSelectionSave.Instance?.GetSelectionCount() ?? DefautlHeroCount;
    private static int AdditionalHeroCount => HeroCount - 1;

    /// <summary>
    /// Default difficulty used until another is assigned; balancing reads its EnemyCountRatio,
    /// HealthRatio and BossHealthRatio.
    /// </summary>
    public static GameDifficulty GameDifficulty = GameDifficulty.CreateInstance(1, new LocalizedString("Default", "DIFFICULTY_NORMAL"), 1f, 1f, 1f, 0.1f, null, 0, 1f, false, false, false);

    /// <summary>
    /// Dirty flag set by every setter and cleared by a save or at the end of ReadSavedSettings.
    /// </summary>
    public static bool _saveNeeded = false;

    public static int DefautlHeroCount = 1;

    static GlobalSettings()
    {
        // Loading goes through the public setters, so the volume callbacks fire with the loaded
        // values as well.
        ReadSavedSettings();

        SavedInfo.OnSaveResetted += OnSaveResetted;
    }

    /// <summary>
    /// Three heroes with EnemyCountRatio 1 turn level 4 into 4 + 4 * 2 * 0.125 = 5.
    /// </summary>
    public static float RawBalanceLevel(float level) => (level + level * AdditionalHeroCount * LevelPerAdditionalPlayerRatio) * GameDifficulty.EnemyCountRatio;
    public static int RoundedBalanceLevel(float level) => Mathf.RoundToInt(RawBalanceLevel(level));

    private static float GetBalanceWithPlayerLevelIndexRatio()
    {
        // Unity's bool conversion treats a missing or destroyed Game or LevelsManager as false, so
        // there is no level-progress bonus outside a running game.
        if (!Globals.Instance.Game || !Globals.Instance.Game.LevelsManager)
            return 0f;

        // Level index 4 with two heroes gives 4 * 0.0625 * 1 = 0.25.
        return Globals.Instance.Game.LevelsManager.CurrentLevelIndex * HealthPerLevelPerAdditionalPlayerRatio * AdditionalHeroCount;
    }

    public static float GetEnemyHealthBalanceRatio()
    {
        float additionalPlayerRatio = AdditionalHeroCount * HealthPerAdditionalPlayerRatio;
        float levelsProgressRatio = GetBalanceWithPlayerLevelIndexRatio();
        float gameDifficultyRatio = GameDifficulty.HealthRatio;

        // The bonuses are added to 1 and the sum is scaled by difficulty; two heroes at level
        // index 4 with HealthRatio 1 give 1 + 0.4 + 0.25 = 1.65.
        return (1f + additionalPlayerRatio + levelsProgressRatio) * gameDifficultyRatio;
    }

    public static float BalanceEnemyHealth(float health) => GetEnemyHealthBalanceRatio() * health;

    /// <summary>
    /// Same shape as the enemy ratio, but it uses 0.8 per additional hero and the difficulty's boss
    /// ratio.
    /// </summary>
    public static float GetBossHealthBalanceRatio()
    {
        float additionalPlayerRatio = AdditionalHeroCount * BossHealthPerAdditionalPlayerRatio;
        float levelsProgressRatio = GetBalanceWithPlayerLevelIndexRatio();
        float gameDifficultyRatio = GameDifficulty.BossHealthRatio;

        return (1f + additionalPlayerRatio + levelsProgressRatio) * gameDifficultyRatio;
    }

    public static float BalanceBossHealth(float health) => GetBossHealthBalanceRatio() * health;

    public static float BalanceShieldHealth(float health)
    {
        if (!Globals.Instance.Game || !Globals.Instance.Game.LevelsManager)
            return health;

        // A flat addition rather than a scale: 0.25 per level index, so index 8 adds 2 whatever
        // the hero count or difficulty.
        health += Globals.Instance.Game.LevelsManager.CurrentLevelIndex * ShieldHealthPerLevels;

        return health;
    }

    /// <summary>
    /// Starting values only; the static constructor overwrites them from PlayerPrefs.
    /// </summary>
    public static float AllVolume { get; private set; } = 1.0f;
    public static float VoicesVolume { get; private set; } = DefaultVoiceVolume;
    public static float AnnouncerVolume { get; private set; } = DefaultAnnouncerVolume;
    public static float SoundsVolume { get; private set; } = DefaultSoundsVolume;
    public static float MusicVolume { get; private set; } = DefaultMusicVolume;
    public static bool ShakeCamera { get; private set; } = true;
    public static bool ShakeGamepad { get; private set; } = true;

    public static void SetVoicesVolume(float value)
    {
        VoicesVolume = value;
        OnVoicesVolumeChanged?.Invoke(value);

        SetSaveNeeded();
    }

    public static void SetAnnouncerVolume(float value)
    {
        AnnouncerVolume = value;
        OnAnnouncerVolumeChanged?.Invoke(value);

        SetSaveNeeded();
    }

    public static void SetSoundsVolume(float value)
    {
        SoundsVolume = value;
        OnSoundsVolumeChanged?.Invoke(value);

        SetSaveNeeded();
    }

    public static void SetMusicVolume(float value)
    {
        MusicVolume = value;
        OnMusicVolumeChanged?.Invoke(value);

        SetSaveNeeded();
    }

    public static void SetAllVolume(float value)
    {
        AllVolume = value;
        OnMusicVolumeChanged?.Invoke(value);
        OnVoicesVolumeChanged?.Invoke(value);
        OnSoundsVolumeChanged?.Invoke(value);
        OnAnnouncerVolumeChanged?.Invoke(value);

        SetSaveNeeded();
    }

    public static void SetShakeCamera(bool value)
    {
        ShakeCamera = value;

        SetSaveNeeded();
    }

    public static void SetShakeGamepad(bool value)
    {
        ShakeGamepad = value;

        SetSaveNeeded();
    }

    public static void SetVoiceLocale(VoiceLocale voiceLocale)
    {
        VoiceLocale = voiceLocale;

        SetSaveNeeded();
    }

    public static VoiceLocale GetDefaultVoiceLocale()
    {
        var selectedLocale = LocalizationSettings.SelectedLocale;

        return VoiceLocaleUtils.GetVoiceLocaleFromLocale(selectedLocale);
    }

    public static string[] GetPossibleQualities()
    {
        // The same three localized labels come back in Low, Medium, High order either way, and
        // their positions are the indices SetQuality takes; the check only logs when the project's
        // quality levels differ.
        if (QualitySettings.names.Length != 3 || QualitySettings.names[0] != "Low" || QualitySettings.names[1] != "Medium" || QualitySettings.names[2] != "High")
        {
            Debug.LogError("Quality doesn't fit with localization. You may want to change them.");
        }

        return new string[]
        {
            LocalizedStringDictionary.QualityLow,
            LocalizedStringDictionary.QualityMedium,
            LocalizedStringDictionary.QualityHigh,
        };
    }

    public static int GetCurrentQualityIndex() => QualitySettings.GetQualityLevel();
    public static void SetQuality(int qualityLevelIndex)
    {
        QualitySettings.SetQualityLevel(qualityLevelIndex);

        SetSaveNeeded();
    }

    public static string[] GetPossibleLocalesText() => LocalizationSettings.AvailableLocales.Locales.Where(l => l.LocaleName != "pseudo").Select(l => l.name).ToArray();
    /// <summary>
    /// Uses the same filtered list as GetPossibleLocalesText, so indices line up; returns -1 when
    /// the selected locale is not in that list.
    /// </summary>
    public static int GetCurrentLocaleTextIndex() => GetSelectableLocales().IndexOf(LocalizationSettings.SelectedLocale);

    private static System.Collections.Generic.List<Locale> GetSelectableLocales() => LocalizationSettings.AvailableLocales.Locales.Where(l => l.LocaleName != "pseudo").ToList();

    /// <summary>
    /// The index refers to the filtered list; unlike the other setters, this one does not mark a
    /// save.
    /// </summary>
    public static void SetLocaleText(int index)
    {
        var selectableLocales = GetSelectableLocales();
        if (index >= selectableLocales.Count())
        {
            Debug.LogError($"Locale at index [{index}] no longer exist?");
            return;
        }

        LocalizationSettings.SelectedLocale = selectableLocales[index];
    }

    private static void OnSaveResetted(SavedInfo info)
    {
    }

    public static void ReadSavedSettings()
    {
        // The stored int is converted back to the enum; when nothing is stored, the default comes
        // from the selected text locale.
        SetVoiceLocale(PlayerPrefs.GetInt(VoiceLocalePrefKey, (int)GetDefaultVoiceLocale()).GetEnumValueFromInt<VoiceLocale>());
        SetVoicesVolume(PlayerPrefs.GetFloat(VoiceVolumePrefKey, DefaultVoiceVolume));
        SetAnnouncerVolume(PlayerPrefs.GetFloat(AnnouncerVolumePrefKey, DefaultAnnouncerVolume));
        SetSoundsVolume(PlayerPrefs.GetFloat(SoundsVolumePrefKey, DefaultSoundsVolume));
        SetMusicVolume(PlayerPrefs.GetFloat(MusicVolumePrefKey, DefaultMusicVolume));
        SetAllVolume(PlayerPrefs.GetFloat(AllVolumePrefKey, DefaultAllVolume));
        SetQuality(PlayerPrefs.GetInt(QualityPrefKey, DefaultQuality));
        SetShakeCamera(PlayerPrefs.GetInt(ShakeCameraPrefKey, DefaultShakeCamera ? 1 : 0) != 0);
        SetShakeGamepad(PlayerPrefs.GetInt(ShakeGamepadPrefKey, DefaultShakeGamepad ? 1 : 0) != 0);

        // Cleared after all the setters above have flagged it, so loading alone never triggers a
        // write.
        _saveNeeded = false;
    }

    /// <summary>
    /// Writes nothing to PlayerPrefs; the setters only mark settings dirty, so the next
    /// SaveCurrentValuesIfNeeded stores the defaults.
    /// </summary>
    public static void ResetDefaultValue()
    {
        SetVoiceLocale(GetDefaultVoiceLocale());
        SetVoicesVolume(DefaultVoiceVolume);
        SetAnnouncerVolume(DefaultAnnouncerVolume);
        SetSoundsVolume(DefaultSoundsVolume);
        SetMusicVolume(DefaultMusicVolume);
        SetAllVolume(DefaultAllVolume);
        SetShakeCamera(DefaultShakeCamera);
        SetShakeGamepad(DefaultShakeGamepad);
        SetQuality(DefaultQuality);
    }

    private static void SetSaveNeeded()
    {
        // Logs only on the first change since the last save.
        if (_saveNeeded)
            return;

        Debug.Log("Save asked");
        _saveNeeded = true;
    }

    public static void SaveCurrentValuesIfNeeded()
    {
        if (!_saveNeeded)
            return;

        // Cleared before writing; every setting is written even if only one changed,
        // PlayerPrefs.Save then flushes them, and OnSaved fires only when a write happened.
        _saveNeeded = false;
        Debug.Log("Settings - Save current values.");

        PlayerPrefs.SetInt(VoiceLocalePrefKey, (int)VoiceLocale);

        PlayerPrefs.SetFloat(MusicVolumePrefKey, MusicVolume);
        PlayerPrefs.SetFloat(VoiceVolumePrefKey, VoicesVolume);
        PlayerPrefs.SetFloat(AnnouncerVolumePrefKey, AnnouncerVolume);
        PlayerPrefs.SetFloat(SoundsVolumePrefKey, SoundsVolume);
        PlayerPrefs.SetFloat(AllVolumePrefKey, AllVolume);
        // Quality is read back from QualitySettings, since no field here holds it.
        PlayerPrefs.SetInt(QualityPrefKey, GetCurrentQualityIndex());
        PlayerPrefs.SetInt(ShakeCameraPrefKey, ShakeCamera ? 1 : 0);
        PlayerPrefs.SetInt(ShakeGamepadPrefKey, ShakeGamepad ? 1 : 0);

        PlayerPrefs.Save();

        OnSaved?.Invoke();
    }
}
