// Stand-in for UnityEngine.Localization.Settings.LocalizationSettings (Unity Localization): the locales and the selected one; no string tables ship.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization.Settings
{
    public class LocalizationSettings : ScriptableObject
    {
        // The locales of the project: the ones the game's code names (English, the first, and French).
        private static readonly string[] s_ProjectLocaleCodes = { "en", "fr" };

        private static LocalizationSettings s_Instance;

        private readonly LocalesProvider _availableLocales = new LocalesProvider();
        private readonly LocalizedStringDatabase _stringDatabase = new LocalizedStringDatabase();
        private Locale _selectedLocale;
        private ResourceOperation _initialization;

        public static event Action<Locale> SelectedLocaleChanged;

        public static LocalizationSettings Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    // Unity's Localization returns the project's own settings asset. This stub
                    // instead creates a new one on first read, holding only the fixed locales.
                    s_Instance = CreateInstance<LocalizationSettings>();
                    s_Instance.name = "Localization Settings";
                    foreach (string code in s_ProjectLocaleCodes)
                    {
                        s_Instance._availableLocales.AddLocale(Locale.CreateLocale(code));
                    }
                }
                return s_Instance;
            }
        }

        public static ILocalesProvider AvailableLocales => Instance._availableLocales;

        public static LocalizedStringDatabase StringDatabase => Instance._stringDatabase;

        // Initialized at once: there are no tables to load.
        public static AsyncOperationHandle<LocalizationSettings> InitializationOperation
        {
            get
            {
                LocalizationSettings settings = Instance;
                if (settings._initialization == null)
                {
                    settings._initialization = new ResourceOperation("Localization initialization");
                    settings._initialization.Succeed(settings);
                }
                return new AsyncOperationHandle<LocalizationSettings>(settings._initialization);
            }
        }

        public static Locale SelectedLocale
        {
            get
            {
                LocalizationSettings settings = Instance;
                if (settings._selectedLocale == null)
                {
                    // With nothing chosen, the first available locale is taken, which is English.
                    // Unity's Localization instead asks its startup locale selectors, such as the
                    // system language.
                    settings._selectedLocale = settings._availableLocales.Locales.FirstOrDefault();
                }
                return settings._selectedLocale;
            }
            set
            {
                LocalizationSettings settings = Instance;
                if (settings._selectedLocale == value)
                {
                    return;
                }
                settings._selectedLocale = value;
                SelectedLocaleChanged?.Invoke(value);
            }
        }
    }

    public interface ILocalesProvider
    {
        List<Locale> Locales { get; }
    }

    [Serializable]
    public class LocalesProvider : ILocalesProvider
    {
        public List<Locale> Locales { get; } = new List<Locale>();

        public void AddLocale(Locale locale)
        {
            if (!Locales.Contains(locale))
            {
                Locales.Add(locale);
            }
        }
    }
}
