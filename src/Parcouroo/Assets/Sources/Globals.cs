/*
 * A scene-wide singleton MonoBehaviour that holds shared references, layer and mask lookups, and
 * registries of heroes and enemy-team targets, and answers game queries over them. Awake publishes
 * the instance, raises OnInstanceChanged, seeds the shared System.Random and creates the hero and
 * target lists, so registration calls must come after Awake has run. Enemy targeting goes from a
 * sphere overlap on the enemy team layer into GetAttackableCloseEnemies, which orders the
 * candidates, can prefer colored shields bound to one hero, and filters each one through
 * IsAttackableEnemyValidWithOptions. Other threads can queue Unity objects into a concurrent bag
 * that Update drains and destroys on the main thread. It also turns point totals into crystals,
 * sorts heroes by medals and reparents transforms to the room found at a position.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System;
using Cinemachine;
using UnityEngine;

public class Globals : MonoBehaviour
{
    public const string HeroTag = "Hero";
    public const string EnemyTag = "Enemy";
    public const string GroundWallTag = "GroundWall";
    public const string ChestRoomTag = "Chest Room";

    /// <summary>
    /// Each layer property calls LayerMask.NameToLayer on every access instead of caching the
    /// value, and NameToLayer returns -1 for a name that is not defined in the project's layer
    /// settings.
    /// </summary>
    public static int DefaultLayer => LayerMask.NameToLayer("Default");
    public static int GroundLayer => LayerMask.NameToLayer("Ground");
    public static int WallLayer => LayerMask.NameToLayer("Wall");
    public static int CameraWallHideableLayer => LayerMask.NameToLayer("CameraWallHideable");
    public static int EnemyLayer => LayerMask.NameToLayer(EnemyTag);
    public static int HeroLayer => LayerMask.NameToLayer(HeroTag);
    public static int RoomLayer => LayerMask.NameToLayer("Room");
    public static int RoomActiverLayer => LayerMask.NameToLayer("RoomActiver");
    public static int ProjectileLayer => LayerMask.NameToLayer("Projectile");
    public static int ProjectileHeroLayer => LayerMask.NameToLayer("ProjectileHero");
    public static int ProjectileEnemyLayer => LayerMask.NameToLayer("ProjectileEnemy");
    public static int ContactWeaponLayer => LayerMask.NameToLayer("ContactWeapon");
    public static int PropsSlicedLayer => LayerMask.NameToLayer("PropsSliced");
    public static int HeroTriggerColliderLayer => LayerMask.NameToLayer("HeroTriggerCollider");
    public static int HeroDroppedItemLayer => LayerMask.NameToLayer("HeroDroppedItem");
    public static int DestructiblePropsLayer => LayerMask.NameToLayer("DestructibleProps");
    public static int DestructiblePropsDetectorLayer => LayerMask.NameToLayer("DestructiblePropsDetector");
    public static int StaticObstacleLayer => LayerMask.NameToLayer("StaticObstacle");
    public static int OnlyEnemyTeamLayer => LayerMask.NameToLayer("OnlyEnemyTeam");
    public static int UILayer => LayerMask.NameToLayer("UI");

    
    /// <summary>
    /// Each mask has a single bit set for its layer, so layer 8 gives 1 &lt;&lt; 8 = 256, and masks
    /// combine with | as in the wall check of IsAttackableEnemyValidWithOptions.
    /// </summary>
    public static int DefaultMask => 1 << DefaultLayer;
    public static int GroundMask => 1 << GroundLayer;
    public static int WallMask => 1 << WallLayer;
    public static int CameraWallHideableMask => 1 << CameraWallHideableLayer;
    public static int EnemyMask => 1 << EnemyLayer;
    public static int HeroMask => 1 << HeroLayer;
    public static int PropsSlicedMask => 1 << PropsSlicedLayer;
    public static int HeroDroppedItemMask => 1 << HeroDroppedItemLayer;
    public static int RoomMask => 1 << RoomLayer;
    public static int RoomActiverMask => 1 << RoomActiverLayer;
    public static int HeroTriggerColliderMask => 1 << HeroTriggerColliderLayer;
    public static int DestructiblePropsMask => 1 << DestructiblePropsLayer;
    public static int DestructiblePropsDetectorMask => 1 << DestructiblePropsDetectorLayer;
    public static int StaticObstacleMask => 1 << StaticObstacleLayer;
    public static int OnlyEnemyTeamMask => 1 << LayerMask.NameToLayer("OnlyEnemyTeam");
    public static int UIMask => 1 << UILayer;

    
    /// <summary>
    /// Awake sets this and OnDestroy clears it only while it still points to that component, so
    /// destroying an older Globals does not unset a newer one.
    /// </summary>
    public static Globals Instance;
    /// <summary>
    /// Raised both when Instance is set and when it is cleared, so handlers should read Instance
    /// again and expect it may be null.
    /// </summary>
    public static event Action OnInstanceChanged;

    /// <summary>
    /// A level assigned in the inspector wins, otherwise the level comes from Game.LevelsManager,
    /// and a missing Game or LevelsManager gives null; the checks use Unity's bool conversion, so
    /// destroyed objects count as missing.
    /// </summary>
    public Level CurrentLevel
    {
        get
        {
            if (_currentLevel)
                return _currentLevel;

            if (!Game)
                return null;
            if (!Game.LevelsManager)
                return null;

            return Game.LevelsManager.CurrentLevel;
        }
    }

    public PopTextFactory DamagePopTextFactory => _damagePopTextFactory;
    public ReusableParticlesSystems ReusableProjectileEffect => _reusableProjectileEffect;
    public ReusableParticlesSystems ReusableParticles => _reusableParticles;
    public ReusableParticlesSystems ReusableImpactEffect => _reusableImpactEffect;
    public ReusableProjectileImpactMaterials ReusableProjectileImpactMaterials => _reusableProjectileImpactMaterials;

    /// <summary>
    /// Calls Cleanup on the five serialized pools in turn, so each of them must be assigned in the
    /// inspector before this runs.
    /// </summary>
    public void CleanupReusables()
    {
        _damagePopTextFactory.Cleanup();
        _reusableProjectileEffect.Cleanup();
        _reusableParticles.Cleanup();
        _reusableImpactEffect.Cleanup();
        _reusableProjectileImpactMaterials.Cleanup();
    }

    /// <summary>
    /// Looked up on every access from the main camera's CinemachineBrain and the currently active
    /// virtual camera, so it follows camera switches; it gives null when either the brain or the
    /// CameraShaker component is absent.
    /// </summary>
    public CameraShaker CameraShaker
    {
        get
        {
            var cinemachine = Camera.main.GetComponent<CinemachineBrain>();

            if (!cinemachine)
            {
                return null;
            }

            var cameraShaker = cinemachine.ActiveVirtualCamera.VirtualCameraGameObject.GetComponent<CameraShaker>();

            if (!cameraShaker)
            {
                return null;
            }

            return cameraShaker;
        }
    }

    public Game Game;

    public WallPropsPrefabs WallPropsPrefabs;

    public TimeScaler TimeScaler;
    /// <summary>
    /// When assigned, this overrides the level the CurrentLevel property would get from the
    /// LevelsManager.
    /// </summary>
    [SerializeField] private Level _currentLevel;
    public WeaponsPrefabs WeaponsPrefabs;
    public PowerPrefabs PowerPrefabs;

    public GameObject[] HeroPrefabs;

    [Header("Reusables")]
    [SerializeField] private PopTextFactory _damagePopTextFactory;
    [SerializeField] private ReusableParticlesSystems _reusableProjectileEffect;
    [SerializeField] private ReusableParticlesSystems _reusableParticles;
    [SerializeField] private ReusableParticlesSystems _reusableImpactEffect;
    [SerializeField] private ReusableProjectileImpactMaterials _reusableProjectileImpactMaterials;

    [Header("Others")]
    [SerializeField] private int _allRandomSeed = -1;

    // Used to metric this query during a profiler session. Profiler markers are surcharged with no cost when building anyway.
    private static readonly Unity.Profiling.ProfilerMarker _profileAttackable = new Unity.Profiling.ProfilerMarker("Globals.AttackableCloseEnemies");

    /// <summary>
    /// Each marker times one nested section of the attack query, so a profiler capture splits the
    /// total time into ordering, shield filtering and per-candidate validation.
    /// </summary>
    private static readonly Unity.Profiling.ProfilerMarker _profileColoredShieldFilter =
        new Unity.Profiling.ProfilerMarker("Globals.AttackableColoredShield");

    private static readonly Unity.Profiling.ProfilerMarker _profileAttackableOrderBy =
        new Unity.Profiling.ProfilerMarker("Globals.AttackableCloseEnemiesOrderBy");
    
    private static readonly Unity.Profiling.ProfilerMarker _profileAttackableFilterWithOption =
        new Unity.Profiling.ProfilerMarker("Globals.AttackableFilterWithOption");
    /// <summary>
    /// Proxy for game constant. May be changed to real parameters if needed. If so, update #GetAttackableCloseEnemies
    /// </summary> 
    public class GetAttackableEnemiesOption
    {
        /// <summary>
        /// No enemy awake, don't aim at depopping enemy
        /// </summary>
        public bool OnlyAwake;

        /// <summary>
        /// When true, a candidate is rejected if a ray from the attacker to the enemy, kept at the
        /// attacker's height, hits the Wall or Default layer.
        /// </summary>
        public bool NoWall = true;

        /// <summary>
        /// When true, any target whose Health reports IsImune is rejected, whoever is attacking.
        /// </summary>
        public bool NoImune = true;

        /// <summary>
        /// When set, targets whose Health is immune to this object or ignores it are rejected.
        /// </summary>
        public GameObject IsNotImuneTo;

        public enum OrderByKind
        {
            None,
            Distance,
            Angle
        }

        /// <summary>
        /// Distance orders by horizontal distance adjusted by AutoAimTargetInfo, Angle by the
        /// absolute angle from forward, and None keeps the overlap order.
        /// </summary>
        public OrderByKind OrderBy = OrderByKind.Distance;

        /// <summary>
        /// When not null, a target whose absolute signed angle from GetForwardDeltaYSignedAngleWith
        /// is above this value is rejected; null turns the check off.
        /// </summary>
        public float? UnderAngle = null;

        /// <summary>
        /// When set, if any valid, non-disabled ColoredShield bound to this hero is among the
        /// candidates, only those shields are returned.
        /// </summary>
        public Hero ColorShieldInPriority = null;
    }

    /// <summary>
    /// Created in Awake from the resolved seed, so it is null until Awake runs.
    /// </summary>
    public System.Random AllRandom;

    /// <summary>
    /// Awake replaces this with a new empty list, so anything serialized into it is dropped at
    /// runtime; heroes enter only through AddHero.
    /// </summary>
    [SerializeField, ReadOnlyField]
    private List<Hero> _heroes;
    /// <summary>
    /// Indexed by player id in GetColorDataForPlayer, so entry N is the color data for player N.
    /// </summary>
    [SerializeField] private List<ColorInfoData> _heroesColors;

    /// <summary>
    /// ConcurrentBag lets any thread add objects, and Update destroys them on the main thread; the
    /// bag is unordered, so objects are not destroyed in the order they were added.
    /// </summary>
    public ConcurrentBag<UnityEngine.Object> ObjectsToDestroyOnMainThread = new ConcurrentBag<UnityEngine.Object>();

    private void Awake()
    {
        Instance = this;
        // Handlers of OnInstanceChanged run before AllRandom and the lists are created below, so
        // they must not use those yet.
        OnInstanceChanged?.Invoke();

        Debug.Log("Initializing globals...");

        (AllRandom, _allRandomSeed) = RandomUtils.GetRandom(_allRandomSeed);

        Debug.Log($"All random seed: {_allRandomSeed}");

        _heroes = new List<Hero>();
        _enemiesTargets = new List<EnemyTeamTarget>();
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
            OnInstanceChanged?.Invoke();
        }
    }

    /// <summary>
    /// TryTake keeps looping until the bag is empty, including objects added during the loop, and a
    /// failing destroy is logged so the remaining objects are still destroyed.
    /// </summary>
    void Update()
    {
        while (ObjectsToDestroyOnMainThread.TryTake(out var go))
        {
            try
            {
                GameObjectFactory.Destroy(go);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }
    
    /// <summary>
    /// An id at or past the number of configured colors logs an error and returns a
    /// default-constructed ColorInfoData instead of throwing.
    /// </summary>
    public ColorInfoData GetColorDataForPlayer(int id)
    {
        if (id >= _heroesColors.Count)
        {
            Debug.LogError($"No color for {id}");
            return new ColorInfoData();
        }
        
        return _heroesColors[id];
    }

    /// <summary>
    /// Public delegate fields rather than events, so any caller can replace or invoke them; AddHero
    /// and RemoveHero invoke them after changing the list.
    /// </summary>
    public Action<Hero> OnHeroAdded;
    public Action<Hero> OnHeroRemoved;
    
    /// <summary>
    /// There is no duplicate check, so adding the same hero twice lists it twice and fires
    /// OnHeroAdded twice.
    /// </summary>
    public void AddHero(Hero hero)
    {
        _heroes.Add(hero);
        OnHeroAdded?.Invoke(hero);
    }
    /// <summary>
    /// List.Remove drops only the first match and does nothing if the hero is absent, but
    /// OnHeroRemoved fires either way.
    /// </summary>
    public void RemoveHero(Hero hero)
    {
        _heroes.Remove(hero);
        OnHeroRemoved?.Invoke(hero);
    }

    /// <summary>
    /// Also recreated empty in Awake, so only AddToEnemiesTargets fills it at runtime.
    /// </summary>
    [SerializeField] private List<EnemyTeamTarget> _enemiesTargets;

    public void AddToEnemiesTargets(EnemyTeamTarget enemiesTarget)
    {
        _enemiesTargets.Add(enemiesTarget);
    }

    public void RemoveFromEnemiesTarget(EnemyTeamTarget enemiesTarget)
    {
        _enemiesTargets.Remove(enemiesTarget);
    }

    /// <summary>
    /// Returns the live list, not a copy, so adding or removing targets while a caller enumerates
    /// it throws InvalidOperationException.
    /// </summary>
    public IEnumerable<EnemyTeamTarget> GetAllEnemyTeamTargets()
    {
        return _enemiesTargets;
    }

    /// <summary>
    /// Where is lazy, so the TakeAggro check is evaluated again on every enumeration.
    /// </summary>
    public IEnumerable<EnemyTeamTarget> GetEnemyTeamTargetsThatWantAggro()
    {
        return _enemiesTargets.Where(e => e.TakeAggro);
    }

    /// <summary>
    /// Falls back in three steps: targets with TakeAggro, else enabled targets not dead, else every
    /// registered target. With two targets, neither taking aggro and one dead, it returns only the
    /// living one; each Any call and the caller's later enumeration run the filter again.
    /// </summary>
    public IEnumerable<EnemyTeamTarget> GetFilteredEnemiesTargets()
    {
        var enemyTeamTargetsThatWantAggro = GetEnemyTeamTargetsThatWantAggro();
        
        if(enemyTeamTargetsThatWantAggro.Any())
        {
            return enemyTeamTargetsThatWantAggro;
        }
        
        var enemyTeamTargetsNotDead = _enemiesTargets.Where(e =>  e.Enabled && 
                                           e.gameObject.GetComponent<Health>()?.IsDead != true);
        
        if(enemyTeamTargetsNotDead.Any())
        {
            return enemyTeamTargetsNotDead;
        }
        
        return _enemiesTargets;
    }

    public EnemyTeamTarget GetRandomEnemyTeamTarget()
    {
        return GetFilteredEnemiesTargets().TakeOneRandom();
    }

    /// <summary>
    /// The key is straight-line distance plus DistanceModifier, so a target 10 units away with
    /// modifier 5 ranks behind one 12 units away with modifier 0.
    /// </summary>
    public IEnumerable<EnemyTeamTarget> GetEnemiesTargetsOrderByDistanceTo(Vector3 position)
    {
        return GetFilteredEnemiesTargets().OrderBy(e => (position - e.transform.position).magnitude + e.DistanceModifier);
    }

    /// <summary>
    /// Uses the same distance plus modifier key as the ordering above but keeps only the lowest
    /// one.
    /// </summary>
    public EnemyTeamTarget GetCloserEnemiesTarget(Vector3 position)
    {
        return GetFilteredEnemiesTargets().MinByOrDefault(e => (position - e.transform.position).magnitude +  e.DistanceModifier);
    }

    /// <summary>
    /// Only heroes active in the hierarchy are considered, so an inactive hero is counted neither
    /// dead nor alive here.
    /// </summary>
    public IEnumerable<Hero> GetDeadHeroes()
    {
        return GetActiveHeroes().Where(h => h.IsDead());
    }

    public IEnumerable<Hero> GetAliveHeroes()
    {
        return GetActiveHeroes().Where(h => !h.IsDead());
    }

    /// <summary>
    /// When no active hero is alive, this returns every registered hero, including dead and
    /// inactive ones.
    /// </summary>
    public IEnumerable<Hero> GetAliveHeroesIfAnyAllIfNot()
    {
        if (GetAliveHeroes().Any())
            return GetAliveHeroes();
        return GetAllHeroes();
    }

    /// <summary>
    /// Takes the HeroSoundsPlayer with the lowest LastSoundTime among the heroes chosen by
    /// GetAliveHeroesIfAnyAllIfNot.
    /// </summary>
    public HeroSoundsPlayer GetOldestsPlayedSoundPlayer()
    {
        return GetAliveHeroesIfAnyAllIfNot().Select(h => h.HeroSoundsPlayer).MinBy(h => h.LastSoundTime);
    }
    
    public IEnumerable<Hero> GetActiveHeroes()
    {
        return GetAllHeroes().Where(h => h.gameObject.activeInHierarchy);
    }

    public IEnumerable<Hero> GetAllHeroes()
    {
        return _heroes;
    }

    /// <summary>
    /// includeDead returns every registered hero, even inactive ones, while false returns only
    /// active heroes that are alive.
    /// </summary>
    public IEnumerable<Hero> GetHeroes(bool includeDead = false)
    {
        if (includeDead)
            return GetAllHeroes();

        return GetAliveHeroes();
    }

    /// <summary>
    /// The arithmetic mean of alive hero positions, so heroes at (0,0,0) and (4,0,2) give (2,0,1);
    /// null when none is alive.
    /// </summary>
    public Vector3? GetAliveHeroesCenterPosition()
    {
        var heroes = Instance.GetAliveHeroes().ToArray();
        if (heroes.Count() == 0)
        {
            return null;
        }
        Vector3 center = new(0, 0, 0);
        foreach (var hero in heroes)
        {
            center += hero.transform.position;
        }
        center /= heroes.Length;
        return center;
    }

    /// <summary>
    /// The center is averaged on the XZ plane, ignoring height, and the alive hero nearest to it is
    /// returned. With no alive heroes the float division gives a non-finite center, the ordering is
    /// empty and the result is null.
    /// </summary>
    public GameObject GetMostAtCenterAliveHero()
    {
        Vector2 heroesCenter = Vector2.zero;
        var alives = Instance.GetAliveHeroes();
        foreach (var hero in alives)
        {
            heroesCenter += hero.transform.position.ToVector2XZ();
        }

        heroesCenter /= alives.Count();

        return alives.OrderBy(h => (h.transform.position.ToVector2XZ() - heroesCenter).magnitude).Select(h => h.gameObject).FirstOrDefault();
    }


    /// <summary>
    /// Closest alive hero GameObject from the GetCloser extension, mapped back to its Hero; ?.
    /// yields null when GetCloser returns null.
    /// </summary>
    public Hero GetCloserAliveHero(Vector3 position)
    {
        return GetAliveHeroes().Select(h => h.gameObject).GetCloser(position)?.GetComponent<Hero>();
    }

    /// <summary>
    /// No heroes give an empty string in white; one hero gives its main color, and two or more give
    /// white since the control string may then cover several players.
    /// </summary>
    public (string, Color) GetControlStringAndColor(IEnumerable<Hero> heroes, PlayerInputHandler.InputActionType inputActionType)
    {
        var heroesArray = heroes.ToArray();

        if (heroesArray.Length == 0)
        {
            return ("", Color.white);
        }

        var controlString = GetControlString(heroesArray, inputActionType);
        Color color = (heroesArray.Length > 1) ? Color.white : heroesArray[0].GetColorInfoData().MainColor;
        return (controlString, color);
    }

    /// <summary>
    /// Builds one icon tag per hero's input action for the requested type, drops duplicates and
    /// joins them with commas, so two heroes on the same binding produce a single entry.
    /// </summary>
    public string GetControlString(IEnumerable<Hero> heroes, PlayerInputHandler.InputActionType inputActionType)
    {
        var heroInputs = heroes.Select(_ => _.PlayerInputHandler);

        string controlString = string.Join(",", heroInputs.Select(_ => ControlsCode.GetIconBaliseFor(_.GetInputAction(inputActionType))).Distinct());
        
        return controlString;
    }
    
    public string GetControlString(PlayerInputHandler.InputActionType inputActionType)
    {
        return GetControlString(_heroes, inputActionType);
    }

    /// <summary>
    /// withCrownMultiplier chooses, per hero, the crown-adjusted value instead of CurrentPoints
    /// before summing.
    /// </summary>
    public float GetTotalPoints(bool withCrownMultiplier)
    {
        if(withCrownMultiplier)
            return Instance.GetAllHeroes().Sum(h => h.HeroStats.GetCurrentPointWithCrownMultiplierIfGotIt());
        
        return Instance.GetAllHeroes().Sum(h => h.HeroStats.CurrentPoints);
    }

    public float GetPointsToCrystalsRatio()
    {
        return GlobalSettings.GameDifficulty.PointsToCrytalsRatio;
    }

    /// <summary>
    /// Negative products clamp to 0 before flooring, so with a ratio of 0.1, 99 points give
    /// floor(9.9) = 9 crystals and -30 points give 0.
    /// </summary>
    public int PointsToCrystals(float points)
    {
        return Mathf.FloorToInt(Mathf.Max(points * GetPointsToCrystalsRatio(), 0));
    }

    public int TotalPointsToCrystals(bool withCrownMultiplier)
    {
        return PointsToCrystals(GetTotalPoints(withCrownMultiplier));
    }

    [SerializeField] public GlobalNotification GlobalNotification;

    [SerializeField] public Wallet Wallet;
    [SerializeField] public ContinuesManager ContinuesManager;
    [SerializeField] public GameTime GameTime;
        
    [SerializeField] public ScreenFlipper ScreenFlipper;
    
    /// <summary>
    /// Orders heroes descending, returning -1 when A ranks higher, by GottenMedals at indices 0 to
    /// 3 in turn and then by AllLevelsScore. A with medals {1,0,0,0} comes before B with {0,5,0,0},
    /// and GottenMedals needs at least four entries.
    /// </summary>
    private int CompareHeroesMedals(Hero heroA, Hero heroB)
    {
        // Compare goldenColaMedals 
        if(heroA.GottenMedals[0] > heroB.GottenMedals[0])
            return -1;
        if (heroA.GottenMedals[0] < heroB.GottenMedals[0])
            return 1;

        //compare silverColaMedals
        if (heroA.GottenMedals[1] > heroB.GottenMedals[1])
            return -1;
        if (heroA.GottenMedals[1] < heroB.GottenMedals[1])
            return 1;
        // Compare bronzeColaMedals
        if (heroA.GottenMedals[2] > heroB.GottenMedals[2])
            return -1;
        if (heroA.GottenMedals[2] < heroB.GottenMedals[2])
            return 1;
        // Compare stopWatchMedals
        if (heroA.GottenMedals[3] > heroB.GottenMedals[3])
            return -1;
        if (heroA.GottenMedals[3] < heroB.GottenMedals[3])
            return 1;
        if (heroA.AllLevelsScore > heroB.AllLevelsScore)
            return -1;
        if (heroA.AllLevelsScore < heroB.AllLevelsScore)
            return 1;
        return 0;
    }
    
    /// <summary>
    /// Sorts a copy so the registration order of _heroes is kept; List.Sort is unstable, so heroes
    /// that compare equal may come out in either order.
    /// </summary>
    public IEnumerable<Hero> GetHeroesSortedByMedals()
    {
        var sortedList = _heroes.CloneCollection().ToList();
        
        sortedList.Sort(CompareHeroesMedals);
        
        return sortedList;
    }
    
    /// <summary>
    /// Checks Enemy, then Boss, then a ColoredShield's parent Enemy; any other object, including a
    /// shield with no Enemy parent, counts as awake.
    /// </summary>
    private bool TargetIsAwake(GameObject gameObject)
    {
        if (gameObject.TryGetComponent<Enemy>(out var enemy))
            return enemy.IsAwake;
        if (gameObject.TryGetComponent<Boss>(out var boss))
            return boss.IsAwake;
        if (gameObject.TryGetComponent<ColoredShield>(out var shield))
        {
            var ennemy = shield.GetComponentInParent<Enemy>();
            if (ennemy)
                return (ennemy.IsAwake);
        }
        
        return true;
    }

    /// <summary>
    /// Returns one GameObject per overlapping non-trigger collider on the enemy team layer,
    /// unordered and unfiltered, so an object with two colliders appears twice.
    /// </summary>
    public IEnumerable<GameObject> GetAllAttackableCloseEnemies(Vector3 center, float radius)
    {
        return Physics.OverlapSphere(center, radius, 1 << TeamExtension.GetTeamLayer(Team.Enemy), QueryTriggerInteraction.Ignore).Select(g => g.gameObject);
    }

    /// <summary>
    /// The overlap sphere center and the position used for ordering, angle and wall checks can
    /// differ.
    /// </summary>
    public IEnumerable<GameObject> GetAttackableCloseEnemies(Vector3 sphereCastCenter, Vector3 position, Vector3 forward, float radius, 
        GetAttackableEnemiesOption options)
    {
        var enemy = GetAllAttackableCloseEnemies(sphereCastCenter, radius);

        return GetAttackableCloseEnemies(enemy, position, forward, options);
    }
    
    /// <summary>
    /// Checks run in sequence and return on the first failure, so the wall raycast is only cast for
    /// candidates that pass every other check. Every candidate needs a Health component, since its
    /// result is used without a check.
    /// </summary>
    public bool IsAttackableEnemyValidWithOptions(GameObject enemy, Vector3 position, Vector3 forward, GetAttackableEnemiesOption options)
    {
        using var profileAttackableFilter = _profileAttackableFilterWithOption.Auto();
        if (enemy.TryGetComponent<AutoAimTargetInfo>(out var autoAimTargetInfo) && !autoAimTargetInfo.AutoAim)
            return false;
        if (options.OnlyAwake && !TargetIsAwake(enemy))
            return false;

        
        var health = enemy.GetComponent<Health>();
        if (health.IsDead)
            return false;
        if (options.IsNotImuneTo)
        {
            if (health.IsImuneTo(options.IsNotImuneTo) || health.IsIgnored(options.IsNotImuneTo))
                return false;
        }

        if (options.NoImune && health.IsImune)
            return false;
        if (options.UnderAngle != null)
        {
            // With UnderAngle 45, an enemy at a signed angle of -60 gives an absolute 60 above 45
            // and is rejected.
            if (Mathf.Abs(position.GetForwardDeltaYSignedAngleWith(forward, enemy.transform.position)) > options.UnderAngle)
                return false;
        }

        // The target point takes the attacker's Y, so the ray stays level at the attacker's
        // height.
        if (options.NoWall &&
            RayCastUtils.IsThereAnObjectBetweenTwoPos(position, enemy.transform.position.WithY(position.y), WallMask | DefaultMask))
            return false;

        return true;
    }
    // Implementation note : I did not create separate function in case of angle filtering. I don't want OnlyAwake to become OnlyAwakeOrUnderAngle if different but both true
    public IEnumerable<GameObject> GetAttackableCloseEnemies(IEnumerable<GameObject> candidates, Vector3 position, Vector3 forward, 
        GetAttackableEnemiesOption options)
    {
        using var profiler = _profileAttackable.Auto();
        var result = candidates;

        using (_profileAttackableOrderBy.Auto())
        {
            // Both ordering cases jump to None so the sorted sequence is materialized with ToList,
            // which computes the ordering keys once and lets the shield pass and the final filter
            // reuse the list.
            switch (options.OrderBy)
            {
                case GetAttackableEnemiesOption.OrderByKind.Distance:
                    result = result.OrderBy(g =>
                    {
                        // Distance ignores height and subtracts DistanceModifier, so an enemy 8
                        // units away with modifier 3 scores 5 and ranks ahead of one at 6.
                        var computedDistance = g.transform.GetDistanceWithSameY(position);
                        if (g.TryGetComponent<AutoAimTargetInfo>(out var autoAimTargetInfo))
                            computedDistance -= autoAimTargetInfo.DistanceModifier;
                        return computedDistance;
                    });
                    // falls through to create the list
                    goto case GetAttackableEnemiesOption.OrderByKind.None;
                case GetAttackableEnemiesOption.OrderByKind.Angle:
                    result = result.OrderBy(g => Mathf.Abs(position.GetForwardDeltaYSignedAngleWith(forward, g.transform.position)));
                    // falls through to create the list
                    goto case GetAttackableEnemiesOption.OrderByKind.None;
                case GetAttackableEnemiesOption.OrderByKind.None:
                    result = result.ToList();
                    break;
                default:
                    throw new NotImplementedEnumException(options.OrderBy);
            }
        }
        
        // Shields are validated with the same options, and a non-empty list is returned on its
        // own; otherwise the general filter below runs on all candidates.
        if (options.ColorShieldInPriority)
        {
            using var profileColorShield = _profileColoredShieldFilter.Auto();
            var ColoredShields = result.Where(g => g.TryGetComponent<ColoredShield>(out var shield) &&
                                                              !shield.IsDisabled &&
                                                              shield.Hero == options.ColorShieldInPriority)
                                                              .Where(g => IsAttackableEnemyValidWithOptions(g, position, forward, options)).ToList();
            if (ColoredShields.Count() > 0)
                return ColoredShields;
        }
   
        // This Where is lazy, so the validity checks and raycasts run again every time the caller
        // enumerates the result.
        result = result.Where(g => IsAttackableEnemyValidWithOptions(g, position, forward, options));
        
        return result;
    }

    public IEnumerable<GameObject> GetAttackableCloseEnemies(Vector3 position, Vector3 forward, float radius, 
        GetAttackableEnemiesOption options)
    {
        return GetAttackableCloseEnemies(position, position, forward, radius, options);
    }

    public IEnumerable<GameObject> GetAttackableCloseEnemies(GameObject gameObject, float radius, GetAttackableEnemiesOption options)
    {
        return GetAttackableCloseEnemies(gameObject.transform.position, gameObject.transform.forward, radius, options);
    }
    
    public IEnumerable<GameObject> GetAttackableCloseEnemies(GameObject gameObject, float radius)
    {
        // IsNotImuneTo is the caller itself, so targets immune to or ignoring it are skipped;
        // UnderAngle and ColorShieldInPriority stay null.
        return GetAttackableCloseEnemies(gameObject, radius, new GetAttackableEnemiesOption
        {
            OnlyAwake = false,
            NoWall = true,
            OrderBy = GetAttackableEnemiesOption.OrderByKind.Distance,
            NoImune = true,
            IsNotImuneTo = gameObject
        });
    }
 

    public Transform GetRoomTransformAtPosition(Vector3 position, Transform defaultTransform = null)
    {
        int mask = Globals.RoomActiverMask;
        // A 0.1 radius overlap with RoomActiver colliders, triggers ignored; with no hit it falls
        // back to defaultTransform, then CurrentLevel.NoRoomParent, and with several hits the
        // highest TakePriority wins.
        var colliders = Physics.OverlapSphere(position, 0.1f, mask, QueryTriggerInteraction.Ignore);

        if (!colliders.Any())
        {
            return defaultTransform ?? CurrentLevel.NoRoomParent;
        }
        else
        {
            var roomActiver = colliders.Select(r => r.GetComponent<RoomActiver>()).OrderByDescending(r => r.TakePriority).First();
            return roomActiver.RoomChild.transform;
        }
    }
    
    public Transform ChangeParentForRoomAtPosition(Transform thisTransform, Transform defaultParent = null)
    {
        Transform newParent = GetRoomTransformAtPosition(thisTransform.position, defaultParent);
        // worldPositionStays is true, so the transform keeps its world position, rotation and
        // scale under the new parent.
        thisTransform.SetParent(newParent, true);
        return newParent;
    }

}
