/*
 * Reads a code when editing of the text field ends, matches its lowercase form against fixed
 * phrases, and grants unlocks, crystals or hero XP. Each accepted code is remembered for the
 * session, so repeats are ignored until ResetValidatedCodes is called. On success a sound plays
 * and the field is cleared. Grants happen while a save lock is held.
 */
using System.Collections.Generic;
using System.Linq;
using HeroGlobalLevels;
using TMPro;
using UnityEngine;

public class CheatCodeHandler : MonoBehaviour
{
    [SerializeField] private TMP_InputField _codeInput;
    [SerializeField] private AudioClip _codeValidatedSound;
    [Header("Unlockables")]
    [SerializeField] private List<Unlockable> _skins;
    [SerializeField] private List<Unlockable> _heroes;
    [SerializeField] private List<Unlockable> _nikoballzSkinUnlockables;
    [SerializeField] private List<Unlockable> _crozeurSkinUnlockables;
    private List<string> _validatedCodes;

    void Awake()
    {
        _validatedCodes = new();
        _codeInput.onEndEdit.AddListener(OnEndEditCode);
    }

    void OnEndEditCode(string value)
    {
        OnSubmitCode(value);
    }

    void OnSubmitCode(string codeString)
    {
        // Matching ignores case but not whitespace, so "robin hood" needs exactly one space
        // between the words.
        codeString = codeString.ToLower();

        Debug.Log($"Trying code <<{codeString}>>...");

        if (_validatedCodes.Contains(codeString))
        {
            Debug.Log($"Code already validated on this session");
            return;
        }
        bool isKnownCode = true;
        // The using declaration holds the lock until the method returns, so it also covers the
        // success sound and the clearing of the field. Unknown codes take the lock too.
        using var saveLock = SavedInfo.Instance.GetSaveLock();
        switch (codeString)
        {
			case "avengers":
				foreach (var unlockable in _heroes)
					unlockable.Unlock(force: true, payTheCost: false);
				break;
            
            case "mode":
                foreach (var unlockable in _skins)
                    unlockable.Unlock(force: true, payTheCost: false);
                break;
            case "robin hood":
                SavedInfo.Instance.AddCrystals(10000);
                break;
			case "finir le jeu":
				SavedInfo.Instance.UnlockAll();
				break;
			case "kmdo":
				foreach (var unlockable in _heroes)
					unlockable.Unlock(force: true, payTheCost: false);

                // Unlocks every hero, then gives each hero prefab's global levels a large
                // temporary XP amount and applies it at once.
                var xps = Globals.Instance.HeroPrefabs.Select(h => h.GetComponent<Hero>().HeroInfo);
                foreach (var xp in xps)
                {
                    var p = HeroesGlobalLevelsManager.Instance.GetHeroGlobalLevels(xp);
                    p.AddTempXp(9999999f);
					p.ApplyTempXp();
				}
				break;
			case "nikoballz":
				foreach (var unlockable in _nikoballzSkinUnlockables)
					unlockable.Unlock(force: true, payTheCost: false);
				break;
            case "crozeur":
                foreach (var unlockable in _crozeurSkinUnlockables)
                    unlockable.Unlock(force: true, payTheCost: false);
                break;
            default:
                isKnownCode = false;
                break;
        }

        // An unknown code leaves the field text and the validated list unchanged.
        if (isKnownCode)
        {
            Debug.Log("Code valid.");
            GlobalSounds.Instance.UISounds.PlayImportantSound(_codeValidatedSound);
            _validatedCodes.Add(codeString);
            _codeInput.text = "";
        }
    }

    /// <summary>
    /// Replaces the list, so codes already used can be entered again.
    /// </summary>
    public void ResetValidatedCodes()
    {
        _validatedCodes = new List<string>();
    }
}
