/*
 * Holds UI text as static fields, resolved from the "Default" string table once InitializeIFN is
 * called and resolved again whenever the selected locale changes. Until that first call, the
 * fields keep their initial values: empty for most, "SPACE" for InputKeyboardSpace. GetCached
 * serves any table/key pair from a dictionary that UpdateStrings empties on every locale change,
 * so cached text never outlives its locale. The two LocalizedString fields hold references rather
 * than resolved text, and they are built only once, at initialization.
 */
using System.Collections.Generic;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public static class LocalizedStringDictionary
{
    /// <summary>
    /// Makes InitializeIFN run its body once; nothing resets it, so the locale event is subscribed
    /// a single time.
    /// </summary>
    private static bool _isInitialized = false;
    /// <summary>
    /// Keys take the form table + "___" + key, as built in GetCached.
    /// </summary>
    private static Dictionary<string, string> _cachedLocalizedStrings = new Dictionary<string, string>();

    public static string Dodge = "";
    public static string Imune = "";

    public static string StatusString_PROGRESSION_COMPUTING = "";
    public static string StatusString_PROGRESSION_CREATING_REWARDS = "";
    public static string StatusString_PROGRESSION_INIT_CHESTS = "";
    public static string StatusString_PROGRESSION_TRAPPED_CHEST = "";
    public static string StatusString_PROGRESSION_GENERATING_PROPS = "";
    public static string StatusString_PROGRESSION_CREATING_ENEMIES = "";
    public static string StatusString_PROGRESSION_SPAWN_GEMS = "";
    public static string StatusString_PROGRESSION_EXTRA_ROOMS = "";
    public static string StatusString_PROGRESSION_HIDDEN_ROOMS = "";
    public static string StatusString_PROGRESSION_BETTER_HALLWAYS = "";
    public static string StatusString_PROGRESSION_NAV_MESH = "";
    public static string StatusString_PROGRESSION_BELLOW_WALLS = "";
    public static string StatusString_PROGRESSION_DONE = "";
    public static string StatusString_PROGRESSION_ROOMS = "";
    public static string StatusString_PROGRESSION_CREATE_HALLWAYS = "";

    public static string QualityLow = "";
    public static string QualityMedium = "";
    public static string QualityHigh = "";

    public static string DisplayMode_FullScreen = "";
    public static string DisplayMode_Windowed = "";

    /// <summary>
    /// The only field with a non-empty default, shown until the first UpdateStrings overwrites it.
    /// </summary>
    public static string InputKeyboardSpace = "SPACE";

    public static string ShopUnlocked = "";

    /// <summary>
    /// Unlike the string fields, these are not rebuilt when the locale changes.
    /// </summary>
    public static LocalizedString LocalizedStringReady = null;
    public static LocalizedString LocalizedStringNotReady = null;

    public static void InitializeIFN()
    {
        if (_isInitialized)
            return;

        _isInitialized = true;
        UpdateLocalizedStrings();
        UpdateStrings();
        // Subscribed after the first load, so from now on each locale switch calls UpdateStrings
        // again.
        LocalizationSettings.SelectedLocaleChanged += LocaleChanged;
    }

    private static string Load(string table, string key)
    {
        // Builds a new LocalizedString on every call and resolves it synchronously for the
        // currently selected locale.
        return new LocalizedString(table, key).GetLocalizedString();
    }

    private static void LocaleChanged(Locale locale)
    {
        // The locale argument is unused because Load always reads the currently selected locale.
        UpdateStrings();
    }

    private static void UpdateLocalizedStrings()
    {
        LocalizedStringReady = new LocalizedString("Default", "READY");
        LocalizedStringNotReady = new LocalizedString("Default", "NOT_READY");
    }

    private static void UpdateStrings()
    {
        // Emptying the cache first makes GetCached load each entry again, in the new locale, the
        // next time it is asked for.
        _cachedLocalizedStrings.Clear();

        Dodge = Load("Default", "DODGE");
        Imune = Load("Default", "IMUNE");

        StatusString_PROGRESSION_COMPUTING = Load("Default", "PROGRESSION_COMPUTING");
        StatusString_PROGRESSION_CREATING_REWARDS = Load("Default", "PROGRESSION_CREATING_REWARDS");
        StatusString_PROGRESSION_INIT_CHESTS = Load("Default", "PROGRESSION_INIT_CHESTS");
        StatusString_PROGRESSION_TRAPPED_CHEST = Load("Default", "PROGRESSION_TRAPPED_CHEST");
        StatusString_PROGRESSION_GENERATING_PROPS = Load("Default", "PROGRESSION_GENERATING_PROPS");
        StatusString_PROGRESSION_CREATING_ENEMIES = Load("Default", "PROGRESSION_CREATING_ENEMIES");
        StatusString_PROGRESSION_SPAWN_GEMS = Load("Default", "PROGRESSION_SPAWN_GEMS");
        StatusString_PROGRESSION_EXTRA_ROOMS = Load("Default", "PROGRESSION_EXTRA_ROOMS");
        StatusString_PROGRESSION_HIDDEN_ROOMS = Load("Default", "PROGRESSION_HIDDEN_ROOMS");
        StatusString_PROGRESSION_BETTER_HALLWAYS = Load("Default", "PROGRESSION_BETTER_HALLWAYS");
        StatusString_PROGRESSION_NAV_MESH = Load("Default", "PROGRESSION_NAV_MESH");
        StatusString_PROGRESSION_BELLOW_WALLS = Load("Default", "PROGRESSION_BELLOW_WALLS");
        StatusString_PROGRESSION_DONE = Load("Default", "PROGRESSION_DONE");
        StatusString_PROGRESSION_ROOMS = Load("Default", "PROGRESSION_ROOMS");
        StatusString_PROGRESSION_CREATE_HALLWAYS = Load("Default", "PROGRESSION_CREATE_HALLWAYS");

        QualityLow = Load("Default", "SETTING_QUALITY_LOW");
        QualityMedium = Load("Default", "SETTING_QUALITY_MEDIUM");
        QualityHigh = Load("Default", "SETTING_QUALITY_HIGH");

        DisplayMode_FullScreen = Load("Default", "SETTING_DISPLAY_MODE_FULLSCREEN");
        DisplayMode_Windowed = Load("Default", "SETTING_DISPLAY_MODE_WINDOWED");

        InputKeyboardSpace = Load("Default", "INPUT_KEYBOARD_SPACE");

        ShopUnlocked = Load("Default", "SHOP_UNLOCKED");
    }

    public static string GetCached(string table, string key)
    {
        // Example: table "Default" and key "DODGE" give the cache key "Default___DODGE".
        string cacheKey = table + "___" + key;
        // On a miss the text is loaded once and stored. Later calls return the stored text until
        // the next locale change clears it.
        if (!_cachedLocalizedStrings.TryGetValue(cacheKey, out string cachedLocalizedString))
        {
            cachedLocalizedString = Load(table, key);
            _cachedLocalizedStrings[cacheKey] = cachedLocalizedString;
        }
        return cachedLocalizedString;
    }
}
