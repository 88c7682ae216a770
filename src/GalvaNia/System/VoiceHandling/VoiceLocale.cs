/*
 * Lists the supported voice languages, gives each one its display name in its own language, and
 * maps Unity Localization locales onto them.
 */
using UnityEngine.Localization;

public enum VoiceLocale
{
    English,
    French
}

public static class VoiceLocaleUtils
{
    public static string GetLocalizedString(this VoiceLocale voiceLocale)
    {
        switch (voiceLocale)
        {
            case VoiceLocale.English: return "English";
            case VoiceLocale.French: return "Français";
            default: throw new NotImplementedEnumException(voiceLocale);
        }
    }

    /// <summary>
    /// Convert UnityEngine.Localization.Locale to VoiceLocale
    /// </summary>
    /// <param name="locale"></param>
    /// <returns></returns>
    public static VoiceLocale GetVoiceLocaleFromLocale(Locale locale)
    {
        // Codes must match exactly, so a code such as fr-FR falls to the default and returns
        // English with a log message.
        switch (locale.Identifier.Code)
        {
            case "fr": return VoiceLocale.French;
            case "en": return VoiceLocale.English;
            default:
                UnityEngine.Debug.Log($"Unknown locale identifier {locale.Identifier.Code}. Return English.");
                return VoiceLocale.English;
        }
    }
}
