/*
 * Runs once when the game loads. It adds a background preloader object and blocks until
 * localization is ready. It then resolves a test string, initializes the localized string
 * dictionary, and hooks application quit so that global stats are saved.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public class GameInitializer
{
    [RuntimeInitializeOnLoadMethod]
    private static void RunOnStart()
    {
        Debug.Log("GameInitializer: RunOnStart");
        new GameObject().AddComponent<AdressableBackgroundPreloader>();

        Debug.Log("localization...");
        // This blocks the load until localization has finished initializing, so the lookups just
        // after it resolve synchronously.
        LocalizationSettings.InitializationOperation.WaitForCompletion();

        LocalizedString empty = new LocalizedString("Default", "EMPTY");
        Debug.Log("EMPTY CORRECTLY LOADED ????: " + empty.GetLocalizedString());

        LocalizedStringDictionary.InitializeIFN();

        Application.quitting += Quit;
    }
    private static void Quit()
    {
        GlobalGameStats.GlobalGameStatsInstancier.Instance?.SaveStats();
    }
}
