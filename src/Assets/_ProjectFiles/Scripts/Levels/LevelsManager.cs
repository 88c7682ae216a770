/*
 * Drives a run of procedurally generated levels. It spawns the heroes once. Then, for each level
 * index, it tears down the previous level, loads that level's generator data asynchronously, and
 * generates the level with a seed drawn from one run-wide generator. It then gives a crown to an
 * enemy and moves and revives the heroes at the spawn room. Game time is held at a time scale of 0
 * while this runs, with OnLevelChanging and OnLevelChanged raised at the start and end. Update
 * watches hero deaths and the difficulty time limit, whose flags combine into IsFinished;
 * Initialize starts the first level once and InstanciateNextLevel advances after that.
 */
using AYellowpaper.SerializedCollections;
using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.ResourceManagement.AsyncOperations;

public class LevelsManager : MonoBehaviour
{
    [SerializeField] private GameObject LevelPrefab;

    [SerializeField] private LevelsAdressablesHandler _levelsData;
    /// <summary>
    /// Serialized, so a run can start at a level other than the first; InitializeCoroutine builds
    /// whatever index this holds.
    /// </summary>
    [SerializeField] private int _currentLevelIndex;
    public int CurrentLevelIndex => _currentLevelIndex;
    [SerializeField, ReadOnlyField] public Level CurrentLevel;
    /// <summary>
    /// Hero objects are spawned once in InitializeCoroutine and reused: they are disabled,
    /// repositioned and reactivated on every level change.
    /// </summary>
    [field: NonSerialized] private List<GameObject> _heroes;

    /// <summary>
    /// Passed to RandomUtils.GetRandom in Awake; the seed it returns replaces this value and is
    /// logged, so Seed reports the seed actually in use.
    /// </summary>
    [SerializeField] private int _seed = -1;

    [field: NonSerialized] private List<AmeliorationsManager> _ameliorationManagers;
    /// <summary>
    /// Run-wide generator; each level takes its seed from one Next() call on it, in level order.
    /// </summary>
    public System.Random _seedGenerator;
    /// <summary>
    /// A separate generator for crown placement, so crown choices do not consume values from the
    /// level-seed stream.
    /// </summary>
    private System.Random _crownRandom;

    public int Seed => _seed;
    [SerializeField] private Highlights.HighlightManager _highlightManager;
    public Highlights.HighlightManager HighlightManager => _highlightManager;


    public CrownCarrier InitialEnemyCrownCarrier { get; private set; }
    public bool IsInitialized { get; private set; }
    [field: SerializeField] private AudioClip _generationMusic;

    [SerializeField] private GameObject _crownPrefab;

    public event System.Action OnLevelChanging;
    public event System.Action OnLevelChanged;


    /// <summary>
    /// Set by SetOneHeroFinishedTheLevel; if every hero is then dead, Update marks the level
    /// finished instead of setting AllHeroesDied. Cleared in InstanciateNextLevel.
    /// </summary>
    public bool AtLeaseOneHeroFinishedTheLevel { get; private set; }
    public bool IsLevelFinished { get; private set; }

    public bool IsFinished => AllHeroesDied || NoMoreLevels || PlayerSurrender || Timeout;
    public bool AllHeroesDied { get; private set; }
    public bool PlayerSurrender { get; private set; }
    /// <summary>
    /// True when the index has run past the data (see InstanciateNextLevel) or when the last level
    /// is finished; e.g. with 3 levels, index 2 and IsLevelFinished true gives true.
    /// </summary>
    public bool NoMoreLevels
        => _currentLevelIndex >= _levelsData.Count ||
        _currentLevelIndex >= _levelsData.Count - 1 && IsLevelFinished;

    public int LastInstanciatedLevelIndex { get; private set; } = -1;
    public bool Timeout { get; private set; }

    private void Awake()
    {
        (_seedGenerator, _seed) = RandomUtils.GetRandom(_seed);
        (_crownRandom, _) = RandomUtils.GetRandom(_seed);

        UnityEngine.Debug.Log($"Generator Seed: {_seed}");

        AllHeroesDied = false;
        PlayerSurrender = false;
        IsLevelFinished = false;

        _ameliorationManagers = new List<AmeliorationsManager>();
    }

    public void Initialize()
    {
        // A second call only logs, so the first-level coroutine is started once.
        if (IsInitialized)
        {
            UnityEngine.Debug.LogError("LevelManager already initialized");
            return;
        }

        IsInitialized = true;

        StartCoroutine(InitializeCoroutine());
    }

    public void Disable()
    {
        _highlightManager.StopRecord();
    }

    private IEnumerator InitializeCoroutine()
    {
        // Heroes are parented to this object, so they survive the level object being destroyed on
        // each change.
        _heroes = HeroSelectionSave.SpawnCharactersAndHandleNoSelection(this.transform).ToList();

        yield return 0;

        var enumerator = InstanciateLevel(_currentLevelIndex);

        // The nested coroutine is pumped by hand so that its yields, including async loading and
        // generation, run as part of this coroutine.
        while (enumerator.MoveNext())
            yield return enumerator.Current;
    }

    /// <summary>
    /// Picks the crown carrier in priority order. First is a TakeCrownAtGeneration marker in the
    /// level. Next, on a 50% draw, is one of the generator's important enemies that can take it.
    /// Otherwise it is any non-hero carrier that can take it. The first branch returns whatever
    /// GetComponent finds, and GiveCrown checks the result before use.
    /// </summary>
    private CrownCarrier SelectCrownCarrier()
    {
        TakeCrownAtGeneration[] crownCarrierDefined = CurrentLevel.GetComponentsInChildren<TakeCrownAtGeneration>(includeInactive: true);

        if (crownCarrierDefined.Length > 0)
        {
            if (crownCarrierDefined.Length > 1)
            {
                UnityEngine.Debug.LogWarning($"Multiple take crown at generation, will take the first one. { string.Join(", ", crownCarrierDefined.Select(c => c.name)) }");
            }
            UnityEngine.Debug.Log("Crown given to an enemy that wants it.");
            return crownCarrierDefined[0].GetComponent<CrownCarrier>();
        }
        if (CurrentLevel.Generator2D.ImportantEnemies != null)
        {
            CrownCarrier[] crownCarrier = CurrentLevel.Generator2D.ImportantEnemies.Select(i => i.GetComponent<CrownCarrier>()).Where(c => c && c.CanTake()).ToArray();

            // NextDouble is in [0,1), so this branch wins about half the time; when it loses, the
            // fallback can still pick an important enemy because it searches every carrier in the
            // level.
            if (crownCarrier.Any() && _crownRandom.NextDouble() <= 0.5f)
            {
                UnityEngine.Debug.Log("Take mandatory enemy for crown");
                return crownCarrier.TakeOneRandom(_crownRandom);
            }
        }

        UnityEngine.Debug.Log("Take any enemy for crown");
        // Heroes carry CrownCarrier too, hence the Hero exclusion.
        return CurrentLevel.GetComponentsInChildren<CrownCarrier>(includeInactive: true).Where(c => !c.GetComponent<Hero>()).Where(c => c.CanTake()).TakeOneRandom(_crownRandom);
    }

    /// <summary>
    /// Must run after generation, because selection searches the new level's children and the
    /// generator's important enemies.
    /// </summary>
    private void GiveCrown()
    {
        CrownCarrier crownCarrier = SelectCrownCarrier();

        if (crownCarrier)
        {
            crownCarrier.gameObject.name += " (DEFAULT CROWN CARRIER)";

            UnityEngine.Debug.Log($"Give crown to {crownCarrier.name}");

            // The crown is created under the level's NoRoomParent and deactivated before being
            // handed to the carrier; it is also registered with the recorder as an initial object.
            GameObject crown = GameObjectFactory.Instantiate(_crownPrefab, CurrentLevel.NoRoomParent, GameObjectFactory.PositionType.Original);
            crown.gameObject.SetActive(false);
            crownCarrier.Take(crown.GetComponent<Crown>());

            if (crownCarrier.TryGetComponent(out Enemy enemy))
            {
                // The carrier is set apart: scaled by 1.5, flagged as important, and given a
                // max-health modifier.
                enemy.transform.localScale *= 1.5f;
                enemy.SetImportantEnemy(true);

                if (enemy.TryGetComponent(out Health health))
                {
                    health.MaxHealthModifiers.AddPercentageBase(3f);
                }
            }

            // Kept so other code can read who held the crown when the level started.
            InitialEnemyCrownCarrier = crownCarrier;
            CurrentLevel.GameRecorder.AddInitialGameObject(crown);
        }
        else
        {
            UnityEngine.Debug.LogWarning($"No crown given cause no enemy can take it.");
        }
    }

    /// <summary>
    /// Order matters here. The old level is destroyed and the frame ends before the new one is
    /// instantiated. Heroes stay disabled until placed at the spawn room. The time-scale slot added
    /// below is removed only at the end.
    /// </summary>
    private IEnumerator InstanciateLevel(int index)
    {
        // Disposed when the coroutine ends, so fast-load mode spans the whole rebuild.
        using var loader = PerformanceBooster.StartFastLoad();

        // Raised before any teardown so listeners can react while the old level still exists.
        OnLevelChanging?.Invoke();
        LastInstanciatedLevelIndex = index;

        UnityEngine.Debug.Log("Changing callback context...");

        yield return 0;

        UnityEngine.Debug.Log("Playing generator music...");
        GlobalSounds.Instance.MusicPlayer.ReplacePlay(_generationMusic, true);

        UnityEngine.Debug.Log("Stop / Reset hightlight...");
        _highlightManager.Reset();

        UnityEngine.Debug.Log("Destroying old level...");
        if (CurrentLevel)
        {
            // Deactivated before destruction so the old level's behaviours stop running at once.
            CurrentLevel.gameObject.SetActive(false);
            GameObjectFactory.Destroy(CurrentLevel.gameObject);
        }

        // Waits to the end of the frame before building the new level.
        yield return new WaitForEndOfFrame();

        // Pushes a time scale of 0 for the whole generation; RemoveFromStack near the end takes it
        // off again.
        var timeScaleSlot = Globals.Instance.TimeScaler.TimeModifiers.AddSet(0f);

        UnityEngine.Debug.Log("Disabling heroes...");
        foreach (var hero in _heroes)
            hero.gameObject.SetActive(false);

        UnityEngine.Debug.Log("Reset stats...");
        foreach (var hero in _heroes)
            hero.GetComponent<Hero>().HeroStats.Reset();

        UnityEngine.Debug.Log("Creating new level...");
        var levelObj = GameObjectFactory.Instantiate(LevelPrefab, Vector3.zero, Quaternion.identity, this.transform);
        CurrentLevel = levelObj.GetComponent<Level>();

        CurrentLevel.EnableProgressionPanel();

        UnityEngine.Debug.Log("Cleanin up resources...");
        CurrentLevel.LevelGeneratorProgressionPanel.SetText(new Generator2D.GenerationStatus("Cleanup", new LocalizedString("Default", "PROGRESSION_CLEANUP_DATA").GetLocalizedString()));
        // Yields once so the cleanup text can be shown before the cleanup work runs.
        yield return 0;
        Globals.Instance.CleanupReusables();

        // The coroutine waits for the unload operation to complete, then forces a garbage
        // collection.
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();

        UnityEngine.Debug.Log("Adding heroes to the level recorder...");
        // Only a level with a recorder gets the heroes registered, and later gets recording
        // started.
        if (CurrentLevel.GameRecorder)
        {
            foreach (var hero in Globals.Instance.GetAllHeroes())
                CurrentLevel.GameRecorder.AddInitialGameObject(hero.gameObject);

            _highlightManager.SetGameRecorder(CurrentLevel.GameRecorder);
        }

        UnityEngine.Debug.Log("Loading level generator data.");
        var levelGeneratorDataHandle = _levelsData.GetData(index);

        Stopwatch sw = new();
        sw.Start();

        string localizedLoadingData = new LocalizedString("Default", "PROGRESSION_LOADING_DATA").GetLocalizedString();
        // Exits when the load is done or the handle is no longer valid. A failed status throws the
        // operation's exception out of the coroutine, so none of the later steps, including
        // removing the time-scale slot, run.
        while (!levelGeneratorDataHandle.IsDone && levelGeneratorDataHandle.IsValid())
        {
            if (levelGeneratorDataHandle.Status == AsyncOperationStatus.Failed)
            {
                UnityEngine.Debug.LogError("Error while loading level data...");
                throw levelGeneratorDataHandle.OperationException;
            }

            // Progress text is refreshed, and the coroutine yields, at most once every 0.5 s of
            // elapsed time.
            if (sw.Elapsed.TotalSeconds >= 0.5f)
            {
                sw.Restart();
                CurrentLevel.LevelGeneratorProgressionPanel.SetText(new Generator2D.GenerationStatus($"Loading level data", localizedLoadingData, levelGeneratorDataHandle.PercentComplete));
                yield return levelGeneratorDataHandle.Status;
            }
        }

        var levelGenerator = levelGeneratorDataHandle.Result;
        // Drawn only after loading, so a level's seed depends on the run seed and on how many
        // levels were built before it.
        int levelSeed = _seedGenerator.Next();
        UnityEngine.Debug.Log($"Generating level (seed #{levelSeed})...");

        var enumerator = CurrentLevel.Generate(index, levelGenerator, levelSeed);

        while (enumerator.MoveNext())
            yield return enumerator.Current;

        // Placed after generation so the crown search sees the new level's enemies.
        GiveCrown();

        UnityEngine.Debug.Log("Setting heroes positions on spawn room...");
        MapGenerator.HeroesSpawnRoomPositions spawnRoomPositions = CurrentLevel.SpawnRoomPositions;
        for (int i = 0; i < _heroes.Count(); i++)
        {
            GameObject hero = _heroes[i];
            Hero heroComponent = hero.GetComponent<Hero>();

            // Hero i goes to the spawn room's i-th position, so the order of _heroes decides who
            // stands where.
            Vector3 spawnPosition = spawnRoomPositions.GetPosition(i);

            UnityEngine.Debug.Log($"Set {hero.name} position to {spawnPosition}");
            hero.transform.position = spawnPosition;

            UnityEngine.Debug.Log("Drop any crown...");
            // Any crown a hero carried over from the previous level is dropped before play.
            heroComponent.CrownCarrier.Drop(true);

            UnityEngine.Debug.Log("Rez and heal...");
            // The large heal with evenIfDead revives dead heroes and tops up the others.
            heroComponent.Health.AddLife(9999f, evenIfDead: true);
        }

        UnityEngine.Debug.Log("Activating heroes...");
        foreach (var hero in _heroes)
            hero.gameObject.SetActive(true);

        if (CurrentLevel.GameRecorder)
            _highlightManager.StartRecord();

        _heroes.TakeOneRandom().GetComponent<Hero>().HeroSoundsPlayer.PlayStart();

        CurrentLevel.DisableProgressionPanel();

        // Global continues are granted only when building level 0, when at least one is unlocked
        // and the difficulty allows continues.
        if (_currentLevelIndex == 0 && SavedInfo.Instance.GlobalContinueUnlockedCount > 0 && !GlobalSettings.GameDifficulty.NoContinue)
        {
            UnityEngine.Debug.Log("Add unlocked global continue.");
            Globals.Instance.ContinuesManager.AddGlobalContinue(SavedInfo.Instance.GlobalContinueUnlockedCount);
        }

        // Restores time once the level is ready; level time then restarts and OnLevelChanged
        // fires.
        timeScaleSlot.RemoveFromStack();

        Globals.Instance.GameTime.ResetLevelTime();

        OnLevelChanged?.Invoke();

        yield return 0;
    }

    /// <summary>
    /// Refills every cached amelioration manager, clears the per-level finish flags, then
    /// increments the index. Past the last index it only logs, which leaves the index at Count so
    /// NoMoreLevels becomes true.
    /// </summary>
    public void InstanciateNextLevel()
    {
        foreach (var ameliorationManager in _ameliorationManagers)
        {
            ameliorationManager.RefillSpawnablesWithNonTakenAndNewlyTakeable();
        }

        AtLeaseOneHeroFinishedTheLevel = false;
        IsLevelFinished = false;

        _currentLevelIndex++;

        if (_currentLevelIndex >= _levelsData.Count)
        {
            UnityEngine.Debug.LogError("No more level");
            return;
        }

        StartCoroutine(InstanciateLevel(_currentLevelIndex));
    }

    public void SetOneHeroFinishedTheLevel()
    {
        AtLeaseOneHeroFinishedTheLevel = true;
    }

    public void SetLevelFinished()
    {
        IsLevelFinished = true;
    }

    public void Surrender()
    {
        PlayerSurrender = true;
    }

    private void Update()
    {
        // The count > 0 check keeps an empty hero list from being read as everyone dead; this runs
        // every frame.
        if (Globals.Instance.GetAllHeroes().Count() > 0 && Globals.Instance.GetAllHeroes().Where(h => !h.IsDead()).Count() == 0)
        {
            if (AtLeaseOneHeroFinishedTheLevel)
            {
                SetLevelFinished();
            }
            else
            {
                AllHeroesDied = true;
            }
        }

        // Compares total game elapsed time, not level time, with the limit; nothing here clears
        // Timeout once it is set.
        if (GlobalSettings.GameDifficulty.TimeLimit.HasValue
        && Globals.Instance.GameTime.GetGameElapsedTime() >= GlobalSettings.GameDifficulty.TimeLimit.Value)
        {
            Timeout = true;
        }
    }

    /// <summary>
    /// Returns one shared manager per AmeliorationPrefabs instance, creating and caching it on
    /// first request; InstanciateNextLevel refills each cached manager.
    /// </summary>
    public AmeliorationsManager GetAmeliorationsManagerForPrefabs(AmeliorationPrefabs ameliorationPrefabs)
    {
        var alreadyExistingManager = _ameliorationManagers.FirstOrDefault(a => a.AmeliorationPrefabs == ameliorationPrefabs);
        if (alreadyExistingManager != null)
            return alreadyExistingManager;

        var manager = new AmeliorationsManager(ameliorationPrefabs);
        _ameliorationManagers.Add(manager);

        return manager;
    }

    /// <summary>
    /// Lets IsFinished become false again; Update sets the flag again on the next frame if all
    /// heroes are still dead and none has finished.
    /// </summary>
    public void ResetAllHeroesDied()
    {
        AllHeroesDied = false;
    }
}
