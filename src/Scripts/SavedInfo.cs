/*
 * Holds the player's persistent progression as one shared Instance and writes it to disk after
 * each change. The static constructor loads Instance through TryLoad, falling back to a default
 * object when no save exists or loading fails. Each mutator ends in NotifyChange, which saves at
 * once unless a SaveLock is held; locks nest, and releasing the last one performs one save if
 * anything changed meanwhile. Saving turns the serialized fields into JSON, passes it through
 * Encryption.EncryptDecrypt and hands it to the SaveWritter; loading undoes this with the same
 * call and value. ResetSave deletes the file, reloads and announces the new Instance.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.IO;
using Steamworks;
using UnityEngine;

[System.Serializable]
public class SavedInfo
{
    private const string Filename = "save";
    /// <summary>
    /// Static field initializers run before the static constructor body, so this writer exists when
    /// that body calls TryLoad.
    /// </summary>
    private static SaveWritter _saveWritter = SaveWritterFactory.GetSaveWritter(Filename);

    [SerializeField]
    private int _crystals;

    [SerializeField]
    private int _lastFinishedLevelIndex;

    /// <summary>
    /// Indexed by difficulty index; -1 marks a difficulty with no recorded time.
    /// </summary>
    [SerializeField]
    private List<float> _bestTimePerDifficulty;

    [SerializeField]
    private List<int> _heroesThatFinishedWithCrown;

    [SerializeField]
    private List<int> _heroesThatFinishTheGame;

    [SerializeField]
    private bool _isTutorialStarted;

    [SerializeField]
    private bool _isTutorialCompleted;

    [SerializeField]
    private bool _hasLost;

    [SerializeField]
    private bool _sawCredits;

    [SerializeField]
    private bool _coinsOnObjectiveRoomsUnlocked;

    [SerializeField]
    private bool _coinsOnBossUnlocked;

    [SerializeField]
    private bool _teleportersUnlocked;

    public int Crystals => _crystals;

    public int LastFinishedLevelIndex => _lastFinishedLevelIndex;

    [SerializeField]
    private List<string> _gottenUpgrades;

    [SerializeField]
    private List<int> _unlockedHeroes;

    [SerializeField]
    private bool _dungeonFirstRoomItemUnlocked;

    [SerializeField]
    private bool _dungeonChestRoomUnlocked;

    [SerializeField]
    private bool _dungeonChestRoomRerollButtonUnlocked;

    [SerializeField]
    private bool _bossChestRerollButtonUnlocked;

    [SerializeField]
    private bool _objectiveRoomChestRerollButtonUnlocked;

    [SerializeField]
    private bool _dungeonAfterBossChestsUnlocked;

    [SerializeField]
    private bool _shopContinueUnlocked;

    [SerializeField]
    private bool _shopSmallUpgradeUnlocked;

    [SerializeField]
    private bool _shopBigUpgradeUnlocked;

    [SerializeField]
    private int _globalContinueUnlockedCount;

    [SerializeField]
    private List<string> _unlockedIndicators;

    [SerializeField]
    private List<string> _unlockedSkins;

    [SerializeField]
    private int _additionalRerolls;

    [SerializeField]
    private int _lastTipDisplayed;

    [SerializeField]
    private List<float> _heroesXP;

    [SerializeField]
    private List<int> _heroesLevels;

    public bool IsTutorialStarted => _isTutorialStarted;

    public bool IsTutorialCompleted => _isTutorialCompleted;

    public bool HasLost => _hasLost;

    public bool SawCredits => _sawCredits;

    public bool CoinsOnObjectiveRoomsUnlocked => _coinsOnObjectiveRoomsUnlocked;
    public bool CoinsOnBossUnlocked => _coinsOnBossUnlocked;
    public bool TeleportersUnlocked => _teleportersUnlocked;
    public bool DungeonFirstRoomItemUnlocked => _dungeonFirstRoomItemUnlocked;
    public bool DungeonChestRoomUnlocked => _dungeonChestRoomUnlocked;

    public bool DungeonChestRommRerollButtonUnlocked => _dungeonChestRoomRerollButtonUnlocked;

    public bool BossChestRerollButtonUnlocked => _bossChestRerollButtonUnlocked;

    public bool ObjectiveRoomChestRerollButtonUnlocked => _objectiveRoomChestRerollButtonUnlocked;

    public bool DungeonAfterBossChestsUnlocked => _dungeonAfterBossChestsUnlocked;

    public bool ShopContinueUnlocked => _shopContinueUnlocked;

    public bool ShopSmallUpgradeUnlocked => _shopSmallUpgradeUnlocked;

    public bool ShopBigUpgradeUnlocked => _shopBigUpgradeUnlocked;

    public int GlobalContinueUnlockedCount => _globalContinueUnlockedCount;

    public int AdditionalReroll => _additionalRerolls;

    /// <summary>
    /// Raised by ResetSave with the replacement object, since Instance then points to a new
    /// SavedInfo while older references keep the old state.
    /// </summary>
    public static event Action<SavedInfo> OnSaveResetted;

    /// <summary>
    /// Receives the signed difference, e.g. SetCrystals(30) from 50 passes -20.
    /// </summary>
    public Action<int> OnCrystalsCountChanged;

    public SavedInfo()
    {
        _lastFinishedLevelIndex = -1;
        _crystals = 0;
        _bestTimePerDifficulty = new List<float>();
        _isTutorialStarted = false;
        _isTutorialCompleted = false;
        _hasLost = false;
        _sawCredits = false;
        _coinsOnBossUnlocked = false;
        _coinsOnObjectiveRoomsUnlocked = false;
        _teleportersUnlocked = false;
        _gottenUpgrades = new List<string>();
        // Hero 0 is unlocked in every new save.
        _unlockedHeroes = new List<int>() { 0 };
        _heroesThatFinishedWithCrown = new List<int>();
        _heroesThatFinishTheGame = new List<int>();
        _dungeonFirstRoomItemUnlocked = false;
        _dungeonChestRoomUnlocked = false;
        _dungeonChestRoomRerollButtonUnlocked = false;
        _bossChestRerollButtonUnlocked = false;
        _objectiveRoomChestRerollButtonUnlocked = false;
        _dungeonAfterBossChestsUnlocked = false;
        _shopContinueUnlocked = false;
        _shopSmallUpgradeUnlocked = false;
        _shopBigUpgradeUnlocked = false;
        _globalContinueUnlockedCount = 0;
        _unlockedIndicators = new List<string>();
        _unlockedSkins = new List<string>();
        _additionalRerolls = 0;
        _lastTipDisplayed = 0;
        _heroesXP = new List<float>();
        _heroesLevels = new List<int>();
    }

    public static SavedInfo Instance;

    public void SetCrystals(int newCount)
    {
        int change = newCount - _crystals;
        _crystals = newCount;
        OnCrystalsCountChanged?.Invoke(change);
        NotifyChange();
    }

    public void AddCrystals(int amount)
    {
        _crystals += amount;
        NotifyChange();
        OnCrystalsCountChanged?.Invoke(amount);
    }

    public void SetLastFinishedLevelIndexIfBetter(int index)
    {
        // Only a higher index replaces the stored one; starting from -1, any finished level
        // counts.
        if (index > _lastFinishedLevelIndex)
            _lastFinishedLevelIndex = index;
        NotifyChange();
    }

    public void SetHeroFinishedWithCrown(int heroIndex)
    {
        // Heroes already recorded return early, so the list holds each index at most once and no
        // write happens.
        if (_heroesThatFinishedWithCrown.Contains(heroIndex))
            return;

        _heroesThatFinishedWithCrown.Add(heroIndex);

        NotifyChange();
    }
    public void SetHeroFinishedTheGame(int heroIndex)
    {
        if (_heroesThatFinishTheGame.Contains(heroIndex))
            return;

        _heroesThatFinishTheGame.Add(heroIndex);
        NotifyChange();
    }

    public void SetTutorialStarted()
    {
        // These one-way flags return early once set, so repeated calls cause no disk write.
        if (_isTutorialStarted)
            return;

        _isTutorialStarted = true;
        NotifyChange();
    }

    public void SetTutorialCompleted()
    {
        if (_isTutorialCompleted)
            return;

        _isTutorialCompleted = true;
        NotifyChange();
    }

    public void SetHasLost()
    {
        if (_hasLost)
            return;

        _hasLost = true;
        NotifyChange();
    }

    public void SetSawCredits()
    {
        if (_sawCredits)
            return;

        _sawCredits = true;
        NotifyChange();
    }

    /// <summary>
    /// Upgrades are keyed by Name, so renaming an upgrade makes its saved ownership stop matching.
    /// </summary>
    private void AddGotUpgrade(string heroAmeliorationName)
    {
        if (_gottenUpgrades.Contains(heroAmeliorationName))
            return;

        _gottenUpgrades.Add(heroAmeliorationName);
        NotifyChange();
    }

    public void AddGotUpgrade(HeroAmelioration heroAmelioration) => AddGotUpgrade(heroAmelioration.Name);

    /// <summary>
    /// Writes even when the hero was already unlocked; IsHeroUnlock keeps the list free of
    /// duplicates.
    /// </summary>
    public void SetHeroUnlock(int heroIndex)
    {
        if (!IsHeroUnlock(heroIndex))
            _unlockedHeroes.Add(heroIndex);
        NotifyChange();
    }

    /// <summary>
    /// Unlike the guarded flags above, these setters write to disk even when the flag is already
    /// true.
    /// </summary>
    public void SetDungeonFirstRoomItemUnlocked()
    {
        _dungeonFirstRoomItemUnlocked = true;
        NotifyChange();
    }

    public void SetDungeonChestRoomUnlocked()
    {
        _dungeonChestRoomUnlocked = true;
        NotifyChange();
    }
    public void SetDungeonChestRoomRerollButtonUnlocked()
    {
        _dungeonChestRoomRerollButtonUnlocked = true;
        NotifyChange();
    }

    public void SetBossChestRerollUnlockedRerollButtonUnlocked()
    {
        _bossChestRerollButtonUnlocked = true;
        NotifyChange();
    }

    public void SetObjectiveRoomChestRerollButtonUnlocked()
    {
        _objectiveRoomChestRerollButtonUnlocked = true;
        NotifyChange();
    }

    public void SetDungeonAfterBossChestsUnlocked()
    {
        _dungeonAfterBossChestsUnlocked = true;
        NotifyChange();
    }

    public void SetShopContinueUnlocked()
    {
        _shopContinueUnlocked = true;
        NotifyChange();
    }

    public void SetShopSmallUpgradeUnlocked()
    {
        _shopSmallUpgradeUnlocked = true;
        NotifyChange();
    }

    public void SetShopBigUpgradeUnlocked()
    {
        _shopBigUpgradeUnlocked = true;
        NotifyChange();
    }

    public void SetGlobalContinueUnlockedCount(int count)
    {
        _globalContinueUnlockedCount = count;
        NotifyChange();
    }

    /// <summary>
    /// Pads the list with -1 up to the index, then stores the time when the slot is empty or the
    /// new time is lower; e.g. [-1] with index 2 and 90 becomes [-1,-1,90] and returns true, and a
    /// later 100 returns false.
    /// </summary>
    private bool SetBestTimeForDifficulty(int gameDifficultyIndex, float time)
    {
        if (_bestTimePerDifficulty == null)
            _bestTimePerDifficulty = new List<float>();

        while (gameDifficultyIndex >= _bestTimePerDifficulty.Count)
            _bestTimePerDifficulty.Add(-1);

        if (_bestTimePerDifficulty[gameDifficultyIndex] < 0 || time < _bestTimePerDifficulty[gameDifficultyIndex])
        {
            _bestTimePerDifficulty[gameDifficultyIndex] = time;
            NotifyChange();
            return true;
        }
        return false;
    }

    public bool SetBestTimeForDifficulty(GameDifficulty gameDifficulty, float time)
    {
        // Forwards the difficulty's Index to the private overload, which grows the list as needed.
        int i = gameDifficulty.Index;
        return SetBestTimeForDifficulty(i, time);
    }

    public void SetIndicatorUnlocked(IndicatorImage indicatorImage)
    {
        // Indicators and skins are keyed by InternalName; a duplicate unlock neither adds nor
        // writes.
        if(!_unlockedIndicators.Contains(indicatorImage.InternalName))
        {
            _unlockedIndicators.Add(indicatorImage.InternalName);
            NotifyChange();
        }
    }

    public void SetSkinUnlocked(HeroSkinInfo skinInfo)
    {
        if (!_unlockedSkins.Contains(skinInfo.InternalName))
        {
            _unlockedSkins.Add(skinInfo.InternalName);
            NotifyChange();
        }
    }

    public void UnlockCoinsOnObjectiveRooms()
    {
        _coinsOnObjectiveRoomsUnlocked = true;
        NotifyChange();
    }

    public void UnlockCoinsOnBoss()
    {
        _coinsOnBossUnlocked = true;
        NotifyChange();
    }

    public void UnlockTeleporters()
    {
        _teleportersUnlocked = true;
        NotifyChange();
    }

    public void SetAdditionalReroll(int amount)
    {
        _additionalRerolls = amount;
        NotifyChange();
    }

    /// <returns>0 if you have never displayed her</returns>
    public int GetNextTipToDisplay(int max, bool saveNow = false)
    {
        // Returns the stored index, reduced modulo max when it exceeds max, and advances the
        // stored index cyclically; with max 5 and stored 3, calls return 3, then 4, then 0. A max
        // of zero throws on the modulo.
        int tip = _lastTipDisplayed;

        if (tip > max)
            tip = tip % max;

        _lastTipDisplayed = (_lastTipDisplayed + 1) % max;

        // Without saveNow, the advanced index reaches disk only with the next save triggered by
        // another change.
        if (saveNow)
            NotifyChange();
        return tip;
    }

    public void SetXPForHero(int index, float xp)
    {
        if (_heroesXP == null)
            _heroesXP = new List<float>();

        // Missing slots are padded with 0, which matches what GetXPForHero and GetLevelForHero
        // return for indexes beyond the list.
        while (_heroesXP.Count <= index)
            _heroesXP.Add(0);

        _heroesXP[index] = xp;
        NotifyChange();
    }

    public void SetLevelForHero(int index, int level)
    {
        if (_heroesLevels == null)
            _heroesLevels = new List<int>();

        while (_heroesLevels.Count <= index)
            _heroesLevels.Add(0);

        _heroesLevels[index] = level;
        NotifyChange();
    }

    public void UnlockAll()
    {
        // The lock is held until the method ends, so the dozens of setter calls below produce a
        // single save when it is disposed.
        using var _ = GetSaveLock();
        for (int i = 0; i < 20; ++i)
        {
            SetHeroUnlock(i);
            SetHeroFinishedWithCrown(i);
            SetHeroFinishedTheGame(i);
            SetLevelForHero(i, 20);
            SetXPForHero(i, 999);
        }

        SetTutorialCompleted();
        for (int i = 0; i < 10; ++i)
        {
            // Marks difficulties 0 to 9 as beaten, since a stored 0 is not negative.
            SetBestTimeForDifficulty(i, 0);
        }

        SetDungeonFirstRoomItemUnlocked();
        SetDungeonChestRoomUnlocked();
        SetDungeonChestRoomRerollButtonUnlocked();
        SetBossChestRerollUnlockedRerollButtonUnlocked();
        SetObjectiveRoomChestRerollButtonUnlocked();
        SetDungeonAfterBossChestsUnlocked();
        SetShopContinueUnlocked();
        SetShopSmallUpgradeUnlocked();
        SetShopBigUpgradeUnlocked();
        SetGlobalContinueUnlockedCount(2);

        UnlockCoinsOnBoss();
        UnlockCoinsOnObjectiveRooms();
        UnlockTeleporters();
        SetAdditionalReroll(2);
        AddCrystals(10000);
    }

    public bool IsHeroUnlock(int heroIndex)
    {
        return _unlockedHeroes.Contains(heroIndex);
    }

    public bool IsHeroFinishWithCrown(int heroIndex)
    {
        return _heroesThatFinishedWithCrown.Contains(heroIndex);
    }

    public bool IsHeroFinishTheLevel(int heroIndex)
    {
        return _heroesThatFinishTheGame.Contains(heroIndex);
    }

    public bool GotUpgrade(HeroAmelioration heroAmelioration)
    {
        return _gottenUpgrades.Contains(heroAmelioration.Name);
    }


    public float? GetBestTimeForDifficulty(GameDifficulty gameDifficulty)
    {
        int i = gameDifficulty.Index;
        // Null means no time: the list is missing, too short for the index, or holds the -1
        // marker.
        if (_bestTimePerDifficulty == null || i >= _bestTimePerDifficulty.Count)
            return null;
        float r = _bestTimePerDifficulty[i];
        if (r < 0)
            return null;
        return r;
    }

    public bool IsDifficultyBeaten(GameDifficulty gameDifficulty)
    {
        return GetBestTimeForDifficulty(gameDifficulty).HasValue;
    }

    static SavedInfo()
    {
        Instance = TryLoad();
    }

    public bool IsIndicatorUnlocked(IndicatorImage indicatorImage)
    {
        return _unlockedIndicators.Contains(indicatorImage.InternalName);
    }

    public bool IsSkinUnlocked(HeroSkinInfo heroSkinInfo)
    {
        return _unlockedSkins.Contains(heroSkinInfo.InternalName);
    }

    /// <summary>
    /// Indexes past the end of the list, or a null list, read as 0.
    /// </summary>
    public float GetXPForHero(int index)
    {
        if (_heroesXP == null || _heroesXP.Count <= index)
            return 0;
        return _heroesXP[index];
    }

    public int GetLevelForHero(int index)
    {
        if (_heroesLevels == null || _heroesLevels.Count <= index)
            return 0;
        return _heroesLevels[index];
    }

    /// <summary>
    /// Logs and swallows any exception, so a failed write never interrupts the code that changed
    /// the data; Save itself lets exceptions through.
    /// </summary>
    public void TrySave()
    {
        try
        {
            Save();
        }
        catch (Exception e)
        {
            Debug.LogError("Exception while saving...");
            Debug.LogException(e);
        }
    }

    public void Save()
    {
        Debug.Log("Saving progression...");

        // Only public and [SerializeField] fields reach the JSON; the lock counter and change flag
        // are private without that attribute, so they are not persisted.
        string json = Encryption.EncryptDecrypt(JsonUtility.ToJson(this), 246);

        _saveWritter.Save(json);
    }

    public static SavedInfo TryLoad()
    {
        try
        {
            // Any failure, such as a corrupt file, yields a default SavedInfo instead of an
            // exception.
            return Load();
        }
        catch (Exception e)
        {
            Debug.LogError("Exception while loading...");
            Debug.LogException(e);
            return new SavedInfo();
        }
    }

    public static SavedInfo Load()
    {
        if (!_saveWritter.Exists())
        {
            Debug.Log("File doesn't exist: new save.");
            return new SavedInfo();
        }
        else
        {
            // The loaded text goes through the same EncryptDecrypt call and value used by Save
            // before JSON parsing.
            return JsonUtility.FromJson<SavedInfo>(Encryption.EncryptDecrypt(_saveWritter.Load(), 246));
        }
    }

    public static void ResetSave()
    {
        // With the file gone, TryLoad takes the no-file branch and returns a default object.
        _saveWritter.Delete();
        Instance = TryLoad();
        OnSaveResetted?.Invoke(Instance);
    }

    /// <summary>
    /// Meant for a using statement; the lock count rises here and falls on Dispose.
    /// </summary>
    public SaveLock GetSaveLock() => new SaveLock(this);

    public class SaveLock : IDisposable
    {
        private SavedInfo _savedInfo;
        private bool _disposed;

        internal SaveLock(SavedInfo savedInfo)
        {
            _savedInfo = savedInfo;
            _savedInfo.LockSave();
            _disposed = false;
        }

        public void Dispose()
        {
            // The flag makes Dispose idempotent, so disposing the same lock twice decrements the
            // shared count only once.
            if (_disposed)
                return;

            _disposed = true;
            _savedInfo.UnlockSave();
        }
    }

    /// <summary>
    /// Number of live SaveLocks; NotifyChange defers saving while it is above zero.
    /// </summary>
    private int _saveLockCount;
    private bool _changeHappens;

    private void LockSave()
    {
        _saveLockCount++;
    }

    private void UnlockSave()
    {
        _saveLockCount--;

        // Only the outermost release saves, and only if some change was deferred; e.g. two nested
        // locks with one change save once, on the second release.
        if (_saveLockCount == 0 && _changeHappens)
            TrySave();

        if (_saveLockCount < 0)
            Debug.LogError("Negative lock. Shouldn't happens, you've Unlocked too much.");
    }

    public void NotifyChange()
    {
        if (_saveLockCount > 0)
            _changeHappens = true;
        else
            TrySave();
    }
}
