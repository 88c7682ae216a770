/*
 * Counts the continues the players hold in two pools: a global pool seeded from
 * _defaultGlobalContinueCount, and a level pool reset to zero whenever LevelsManager raises
 * OnLevelChanging. Pickups and inspector buttons add continues, which are refused under a
 * no-continue difficulty. UseContinue spends one, level pool first, then gives every hero life,
 * moves heroes with an invalid StayOnCamera position to a valid hero, and plays feedback. Each
 * count change raises the matching CountChanged event, gains also raise the Gained event, and
 * spending raises OnContinueUsed. Callers must check HaveContinueAvailable before calling
 * UseContinue.
 */
using NaughtyAttributes;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;

public class ContinuesManager : MonoBehaviour
{
    private static readonly Color NotificationTextColor = new Color(1f, 0f, 0.61f);

    [SerializeField]
    private AudioClip _continueUsedSound;
    [SerializeField]
    private GameObject _continueUsedOnHeroEffectPrefab;
    [SerializeField]
    private int _defaultGlobalContinueCount;

    public int GlobalContinueCount { get; private set; }
    public int LevelContinueCount { get; private set; }

    public event Action<ContinuesManager> OnLevelContinueCountChanged;
    public event Action<ContinuesManager> OnGlobalContinueCountChanged;
    public event Action<ContinuesManager> OnLevelContinuenGained;
    public event Action<ContinuesManager> OnGlobalContinuenGained;
    public event Action<ContinuesManager> OnContinueUsed;

    private void Awake()
    {
        GlobalContinueCount = _defaultGlobalContinueCount;

        // Subscribes only when Globals and its Game exist; otherwise level changes never reset the
        // level pool.
        if (Globals.Instance && Globals.Instance.Game)
        {
            Globals.Instance.Game.LevelsManager.OnLevelChanging += OnLevelChanging;
        }
    }

    private void OnDestroy()
    {
        // LevelsManager is also checked here, because during teardown it may already be destroyed.
        if (Globals.Instance && Globals.Instance.Game && Globals.Instance.Game.LevelsManager)
        {
            Globals.Instance.Game.LevelsManager.OnLevelChanging -= OnLevelChanging;
        }
    }

    private void OnLevelChanging()
    {
        LevelContinueCount = 0;
        OnLevelContinueCountChanged?.Invoke(this);
    }

    [Button("Add Level", EButtonEnableMode.Playmode)]
    public void AddLevelContinue()
    {
        if (GlobalSettings.GameDifficulty.NoContinue)
        {
            Debug.LogError("No continue wanted but got one. Continue refused.");
            return;
        }

        LevelContinueCount++;
        OnLevelContinueCountChanged?.Invoke(this);
        OnLevelContinuenGained?.Invoke(this);

        LocalizedString localizedString = new LocalizedString("Default", "LEVEL_CONTINUE_ADDED");
        Globals.Instance.GlobalNotification.Publish(localizedString, NotificationTextColor, 2f);
    }

    [Button("Add Global", EButtonEnableMode.Playmode)]
    public void AddGlobalContinue()
    {
        AddGlobalContinue(1);
    }

    public void AddGlobalContinue(int amount)
    {
        if (GlobalSettings.GameDifficulty.NoContinue)
        {
            Debug.LogError("No continue wanted but got one. Continue refused.");
            return;
        }

        // amount is added as given: AddGlobalContinue(3) raises the count by 3 and passes 3 as the
        // "amount" notification parameter.
        GlobalContinueCount += amount;
        OnGlobalContinueCountChanged?.Invoke(this);
        OnGlobalContinuenGained?.Invoke(this);

        LocalizedString localizedString = new LocalizedString("Default", "CONTINUE_ADDED");
        localizedString.AddOrSetParameter("amount", amount);
        Globals.Instance.GlobalNotification.Publish(localizedString, NotificationTextColor, 2f);
    }

    /// <summary>
    /// The Use helpers do not check the count themselves; UseContinue calls them only after it
    /// confirms that the matching pool is positive.
    /// </summary>
    private void UseLevelContinue()
    {
        LevelContinueCount--;
        OnLevelContinueCountChanged?.Invoke(this);

        LocalizedString localizedString = new LocalizedString("Default", "LEVEL_CONTINUE_USED");
        Globals.Instance.GlobalNotification.Publish(localizedString, NotificationTextColor, 2f);
    }

    private void UseGlobalContinue()
    {
        GlobalContinueCount--;
        OnGlobalContinueCountChanged?.Invoke(this);

        LocalizedString localizedString = new LocalizedString("Default", "CONTINUE_USED");
        Globals.Instance.GlobalNotification.Publish(localizedString, NotificationTextColor, 2f);
    }

    public bool HaveContinueAvailable()
    {
        return (LevelContinueCount > 0 || GlobalContinueCount > 0);
    }

    public void UseContinue()
    {
        // Level continues are spent before global ones: starting with 1 level and 2 global, the
        // first call leaves 0 and 2, the second leaves 0 and 1.
        if (LevelContinueCount > 0)
            UseLevelContinue();
        else if (GlobalContinueCount > 0)
            UseGlobalContinue();
        else
            throw new InvalidOperationException("No continue ? Check HaveContinueAvailable first.");

        // The first hero whose StayOnCamera reports a valid position becomes the target; heroes
        // without StayOnCamera are never picked.
        Hero validHero = Globals.Instance.GetAllHeroes().FirstOrDefault(h => h.TryGetComponent<StayOnCamera>(out StayOnCamera validStay) && validStay.CurrentPositionIsValid());
        Vector3 targetPosition = validHero != null ? validHero.transform.position : Vector3.zero;

        foreach (Hero hero in Globals.Instance.GetAllHeroes())
        {
            // evenIfDead: true lets the 9999 life apply to dead heroes as well.
            hero.Health.AddLife(9999f, evenIfDead: true);

            // Only heroes whose StayOnCamera position is invalid are moved, and only when a valid
            // hero exists, so Vector3.zero is never used as a target.
            if (validHero != null && hero.TryGetComponent<StayOnCamera>(out StayOnCamera stayOnCamera) && !stayOnCamera.CurrentPositionIsValid())
            {
                hero.transform.position = targetPosition;
                hero.TeleportTo(targetPosition);
            }

            GameObjectFactory.Instantiate(_continueUsedOnHeroEffectPrefab, hero.transform.position, hero.transform.rotation, Globals.Instance.CurrentLevel.ParticlesParent);
        }

        Globals.Instance.CurrentLevel.UISoundPlayer.PlayImportantSound(_continueUsedSound);

        OnContinueUsed?.Invoke(this);
    }

    public void ResetContinues()
    {
        // Both pools go to 0, not back to _defaultGlobalContinueCount, and each change raises its
        // own event.
        GlobalContinueCount = 0;
        OnGlobalContinueCountChanged?.Invoke(this);
        LevelContinueCount = 0;
        OnLevelContinueCountChanged?.Invoke(this);
    }
}
