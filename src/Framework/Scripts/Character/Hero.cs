/*
 * Drives one player-controlled character: it registers with Globals, wires itself to its health,
 * crown, weapon and power components, and raises events when these change. Unity calls Awake and
 * then Start to subscribe handlers and initialise the weapon, power and death effect. Spawn code
 * then calls OnSpawn to bind input devices, the player id and player colors. Each frame, Update
 * turns the hero toward the nearest attackable enemy or the wanted direction. Death and revival
 * switch input, collider, camera follow and visuals off and on through one shared modifier keeper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EPOOutline;
using HeroGlobalLevels;
using Modifiers;
using NaughtyAttributes;
using Stats;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.Localization;
using UnityEngine.Serialization;
using UnityEngine.VFX;

/// <summary>
/// StatsContainer returns the HeroStats component that Awake fetches, so stat consumers and
/// HeroStats share the same object.
/// </summary>
public class Hero : MonoBehaviour, IAnimatorDetainer, IHaveColorInfo, IHaveColorInfoData, IGetableStatsContainer, IHaveModel
{
    /// <summary>
    /// Start recolors these lights to the hero's main color. SetLightActive toggles their
    /// GameObjects, death switches them off and revival switches them back on.
    /// </summary>
    [SerializeField] private Light[] _personalLights = new Light[0];
    [SerializeField] private bool _displayLight = true;
    [SerializeField] private bool _displayCanvas = true;

    /// <summary>
    /// UpdateAutoAim only checks whether this is above zero, which turns on enemy targeting while
    /// no look direction is wanted. The angle value itself is never used: the search is built with
    /// a null angle.
    /// </summary>
    [SerializeField] public float AutoAimAngle = 20f;

    [SerializeField] private HeroInfo _heroInfo;
    /// <summary>
    /// OnSpawn is the only place this is set. It selects the input binding and the color data taken
    /// from Globals.
    /// </summary>
    [SerializeField, ReadOnlyField] private int _playerId;
    [SerializeField] private int _playerIndex;
    [SerializeField] private GameObject _heroModel;
    [SerializeField] private PlayerInputHandler _playerInputHandler;
    [SerializeField] private Weapon _weapon;
    [SerializeField] private DashPower _dashPower;
    [SerializeField] private GameObject _powerParent;
    [SerializeField] private Power _power;
    [SerializeField] private WeaponRayIndicatorUpdater _ray;
    [SerializeField] private HeroGroundIndicator _indicator;
    [SerializeField] private GameObject _inGameCanvas;
    [SerializeField] private Outlinable _outlinable;
    [SerializeField] private VisualEffectWrapper _deathEffect;
    
    /// <summary>
    /// Awake replaces this with an empty list, so nothing assigned in the inspector survives.
    /// </summary>
    [SerializeField, ReadOnlyField] private List<HeroAmelioration> _ameliorations;

    [SerializeField, Tooltip("To make the camera look in front of the hero")]
    private Transform _frontPoint;

    private HeroSoundsPlayer _heroSoundsPlayer;

    [SerializeField] private Health _health;

    [SerializeField] private ParticleSystem _getUpgradeVFX;
    [SerializeField] private HeroRezZone _heroRezZone;
    /// <summary>
    /// ReplacePower adds this value to each new main power's max-usage stack. The int is copied at
    /// that moment, so changing it later does not update a power that is already held.
    /// </summary>
    public int CanTakeItemCount { get; set; } = 1;
    
    public HeroRank HeroRank;
    /// <summary>
    /// OnSpawn adds SavedInfo's additional rerolls to this count, so each call to OnSpawn adds them
    /// again.
    /// </summary>
    [SerializeField] public int ChestRerollCount = 1;

    public Modifiers.ModifierStack<float> ChanceToHaveTrapChestModifiers = new Modifiers.ModifierStack<float>();

    public HeroInfo HeroInfo => _heroInfo;
    public int PlayerId => _playerId;
    public int PlayerIndex => _playerIndex;
    public GameObject Model => _heroModel;
    public PlayerInputHandler PlayerInputHandler => _playerInputHandler;
    public WeaponRayIndicatorUpdater RayIndicator => _ray;
    public HeroGroundIndicator Indicator => _indicator;
    public Outlinable Outlinable => _outlinable;
    public IList<HeroAmelioration> Ameliorations => _ameliorations;
    public Transform FrontPoint => _frontPoint;
    public HeroSoundsPlayer HeroSoundsPlayer => _heroSoundsPlayer;
    public Health Health => _health;
    public HeroStats HeroStats { get; set; }
    public StatsContainer StatsContainer => HeroStats;
    public KillAndAssistCollecter KillAndAssistCollecter { get; private set; }

    private ColorInfo _colorInfo;
    [SerializeField] private CrownCarrier _crownCarrier;

    [SerializeField] private AudioClip _powerRefusedSoud;
    /// <summary>
    /// Each prefab passed to AddPowerModifier is kept here so that ReplacePower can apply the whole
    /// list to every later main power.
    /// </summary>
    [SerializeField] private List<GameObject> _powerModifiersPrefabs;
    /// <summary>
    /// Awake initializes these with this hero. Later entries are initialized in AddHeroModfiier
    /// before they are appended.
    /// </summary>
    [SerializeField] private List<HeroModifier> _modifiers;

    public CrownCarrier CrownCarrier => _crownCarrier;

    private Modifiers.ModifiersKeeper _crownModifiersKeepers = new Modifiers.ModifiersKeeper();
    
    private bool _isSpawned;

    private Movable _movable;

    public bool IsSpawned => _isSpawned;

    public Movable Movable => _movable;
    
    private Rotationable _rotationable;
    public event Action<Hero> OnSpawned;
    public event Action<ITakeable> OnBeforeTakeableTaken;
    public event Action<ITakeable> OnTakeableTaken;
    public event EventHandler<(Power oldPower, Power newPower)> OnPowerReplaced;
    public event Action<Hero, HeroAmelioration> OnGotAmelioration;
    public static event Action<Hero> AllOnCrownTaken;
    public static event Action<Hero> AllOnCrownLost;
    public event Action<Hero, Weapon, Weapon> OnWeaponReplaced;

    /// <summary>
    /// Holds the last direction passed to the rotation component. It also serves as the reference
    /// direction for the next frame's enemy search.
    /// </summary>
    private Vector3 _lastLookAtDirection;
    /// <summary>
    /// Null means there is no explicit aim, which lets auto-aim run. Otherwise it holds a
    /// normalized direction set by SetLookAtDirection.
    /// </summary>
    private Vector3? _wantedLookAtDirection;
    private static readonly ProfilerMarker _profileAutoAim = new ProfilerMarker("Hero.AutoAim");
    
    private void Awake()
    {
        // The matching removal in OnDestroy only runs when Globals still exists.
        Globals.Instance.AddHero(this);
        _colorInfo = GetComponent<ColorInfo>();
        HeroStats = GetComponent<HeroStats>();
        KillAndAssistCollecter = GetComponent<KillAndAssistCollecter>();
        SetLightActive(_displayLight);
        SetCanvasActive(_displayCanvas);
        _ameliorations = new List<HeroAmelioration>();

        // The sounds player is fetched from the model object, not from the hero root.
        _heroSoundsPlayer = _heroModel.GetComponent<HeroSoundsPlayer>();
        // OnDestroy removes these same three handlers, so each subscription added here must be
        // mirrored there.
        _health.OnLastLifeRemoved += OnLastLifeRemoved;
        _health.OnLifeRemoved += OnLifeRemoved;
        _health.OnRevived += OnRevived;
        _isSpawned = false;

        _lastLookAtDirection = Vector3.zero;
        _wantedLookAtDirection = null;

        _rotationable = GetComponent<Rotationable>();
        _movable = GetComponent<Movable>();

        _crownCarrier.OnTaken += OnTakeCrown;
        _crownCarrier.OnLost += OnLoseCrown;
        
        foreach (var heroModifier in _modifiers)
        {
            heroModifier.Initialize(this);
        }
        // Holds four medal counters, so AddMedal accepts indices 0 to 3. Any other index throws
        // IndexOutOfRangeException.
        _gottenMedals = new int[4];
        _pets = new List<IPet>();
    }


    /// <summary>
    /// Removes the handlers added in Awake and InitializePower. The Unity null checks skip
    /// components that were destroyed earlier in the same teardown.
    /// </summary>
    private void OnDestroy()
    {
        if (Globals.Instance)
        {
            Globals.Instance.RemoveHero(this);
        }

        if (_power)
        {
            _power.OnDestroy -= OnPowerDestroy;
            _power.OnPowerStackRefusedBecauseFull -= OnPowerStackRefusedBecauseFull;
        }

        if (_health)
        {
            _health.OnLastLifeRemoved -= OnLastLifeRemoved;
            _health.OnLifeRemoved -= OnLifeRemoved;
            _health.OnRevived -= OnRevived;
        }

        if (_crownCarrier)
        {
            _crownCarrier.OnTaken -= OnTakeCrown;
            _crownCarrier.OnLost -= OnLoseCrown;
        }
    }

    private void Start()
    {
        // ColorInfo is read again here, not from the cached field. These colors are taken before
        // OnSpawn assigns the player's color data.
        Color color = GetComponent<ColorInfo>().MainColor;
        foreach (Light pl in _personalLights)
        {
            pl.color = color;
        }

        _weapon?.Initialize(gameObject);
        // The cast yields null for a weapon that is not a RangeWeapon, and the ray indicator
        // receives that null.
        _ray.SetRangeWeapon(_weapon as RangeWeapon);

        _dashPower.SetParent(gameObject);
        // InitializePower returns at once when no power is assigned.
        InitializePower(_power);
        

        // The effect is tinted to the hero color and then stopped, so it only shows once
        // PlayDeathEffect runs on death.
        _deathEffect.SetVector4("color", color);
        _deathEffect.Stop();

        
        if (HeroesGlobalLevelsManager.Instance)
        {
            // Global levels are applied before the starting ameliorations are handed out.
            HeroesGlobalLevelsManager.Instance.GetHeroGlobalLevels(_heroInfo).ApplyLevelOn(this);
        }
        GetComponent<HeroStartAmeliorations>().GiveWantedAmeliorations();
    }

    /// <summary>
    /// Spawn code calls this after Awake. Color data and the outline color are set before OnSpawned
    /// fires, so listeners see the final player color.
    /// </summary>
    public void OnSpawn(InputDevice[] devices, int playerId, int playerIndex, IndicatorImage indicator = null, HeroSkinInfo heroSkinInfo = null)
    {
        _playerInputHandler.Initialize(devices, playerId);
        _playerId = playerId;
        _playerIndex = playerIndex;
        // Each call appends another suffix, for example a second call gives "...Index#1Index#1".
        name += $"Index#{_playerIndex}";

        
        // Makes sure the cached ColorInfo field is filled, and logs an error when the component is
        // missing.
        GetColorInfo();
        _colorInfo.Data = Globals.Instance.GetColorDataForPlayer(_playerId);

        _outlinable.OutlineParameters.Color = _colorInfo.MainColor;

        _isSpawned = true;

        OnSpawned?.Invoke(this);

        _indicator.Initialize(this, indicator);

        _heroRezZone.SetHero(this);

        if (heroSkinInfo)
        {
            heroSkinInfo.ApplySkinTo(_heroModel.GetComponent<HeroModifiableSkin>());
            GetComponent<ProjectileImpactHandler>().UpdateKepMaterials();
        }

        ChestRerollCount += SavedInfo.Instance.AdditionalReroll;
        // Scales camera shake by the hero count at the moment of this spawn. With three heroes
        // counted, the multiplier is 1/3 ≈ 0.33. The call assumes the weapon is a RangeWeapon.
        GetRangeWeapon().CameraShakeModifier.AddMultiply(1f / Globals.Instance.GetAllHeroes().Count());
    }

    internal bool CanReplaceWeapon()
    {
        // GetActiveWeapon returns null for a stowed weapon, and the ?? then makes replacement
        // allowed.
        return GetActiveWeapon()?.CanBeSetToInactive()??true;
    }


    /// <summary>
    /// Passing force skips the CanReplaceWeapon check. The old weapon is always destroyed.
    /// </summary>
    public void InstanciateThenReplaceWeapon(GameObject weaponPrefab, bool force = false)
    {
        if (!CanReplaceWeapon() && !force) return;

        GameObject weaponGO = GameObjectFactory.Instantiate(weaponPrefab);
        
        ReplaceWeapon(weaponGO, true, out _, force);
    }
    
    /// <summary>
    /// Puts a new weapon into the current weapon's slot. The new weapon copies parent, position,
    /// rotation and scale, then takes its setup from the old weapon and stays inactive until
    /// TakeWeapon. If the call is refused without force, oldWeapon is null and nothing changes.
    /// </summary>
    public void ReplaceWeapon(GameObject weaponGO, bool destroyOldWeapon, out Weapon oldWeapon, bool force= false)
    {
        if (!CanReplaceWeapon() && !force)
        {
            Debug.LogWarning("Call CanReplaceWeapon before calling ReplaceWeapon.");
            oldWeapon = null;
            return;
        }
        
        // Parenting keeps world position, and the lines below then overwrite the transform to
        // match the old weapon exactly.
        weaponGO.transform.SetParent(_weapon.transform.parent,true);
        weaponGO.transform.position = _weapon.transform.position;
        weaponGO.transform.rotation = _weapon.transform.rotation;
        weaponGO.transform.localScale = _weapon.transform.localScale;
        Weapon newWeaponComponent = weaponGO.GetComponent<Weapon>();
        
        // Initialize weapon
        newWeaponComponent.InitializeWithOtherWeapon(_weapon);
        // The new weapon starts stowed, so the caller must activate it, for example through
        // TakeWeapon.
        newWeaponComponent.SetInactive();

        if (destroyOldWeapon)
        {
            GameObjectFactory.Destroy(_weapon.gameObject);
        }

        // A kept old weapon has its meshes removed from the hero outline, so it no longer draws
        // with the hero's highlight.
        if (!destroyOldWeapon)
        {
            MeshRenderer[] weaponMeshRend = _weapon.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < weaponMeshRend.Length; i++)
            {
                MeshRenderer meshRenderer = weaponMeshRend[i];
                OutlineTarget target =
                    _outlinable.OutlineTargets.FirstOrDefault(o => o.renderer == meshRenderer);
                if (target != null)
                {
                    _outlinable.RemoveTarget(target);
                }
            }
        }

        foreach (var mesh in newWeaponComponent.GetComponentsInChildren<MeshRenderer>())
        {
            _outlinable.TryAddTarget(new OutlineTarget(mesh));
        }
        
        // _weapon is reassigned before the event fires, so handlers that call GetWeapon see the
        // new weapon.
        oldWeapon = _weapon;
        _weapon = newWeaponComponent;
        OnWeaponReplaced?.Invoke(this, oldWeapon, _weapon);
    }


    private bool SetCurrentWeapon(Weapon newWeapon)
    {
        var oldWeapon = GetActiveWeapon();
        if (oldWeapon == newWeapon)
        {
            return true;
        }

        if (!newWeapon.CanBeSetToActive())
        {
            return false;
        }

        Debug.Log("Weapon switch from " + (oldWeapon?.transform.name ?? "NONE") + " to " +
                  newWeapon.transform.name + "..");
        if (oldWeapon != null)
        {
            if (!oldWeapon.CanBeSetToInactive())
            {
                return false;
            }

            oldWeapon.SetInactive();
        }

        newWeapon.SetActive();
        Debug.Log("Weapon switch done");
        return true;
    }

    public bool TakeWeapon()
    {
        // Calling this again is harmless: it returns true at once if the weapon is already active.
        if (_weapon.IsActive) return true;

        if (!_weapon.CanBeSetToActive())
        {
            return false;
        }

        _weapon.SetActive();
        return true;
    }

    /// <summary>
    /// Does not check IsActive first, so the result depends only on CanBeSetToInactive.
    /// </summary>
    public bool StoreWeapon()
    {
        if (!_weapon.CanBeSetToInactive())
        {
            return false;
        }

        _weapon.SetInactive();
        return true;
    }

    public bool CanDisableAttack()
    {
        // Returns true for non-range weapons, so DisableAttack then does nothing.
        return GetRangeWeapon()?.CanDisableAttack() ?? true;
    }

    /// <summary>
    /// Throws when the range weapon refuses. The key is passed unchanged to the range weapon, just
    /// as EnableAttack passes its own key.
    /// </summary>
    public void DisableAttack(string key)
    {
        if (!CanDisableAttack())
        {
            throw new InvalidOperationException("Can't disable. Check 'CanDisableAttack' before calling that.");
        }
        GetRangeWeapon()?.DisableAttack(key);
    }
    
    public void EnableAttack(string key)
    {
        GetRangeWeapon()?.EnableAttack(key);
    }

    public Weapon GetWeapon()
    {
        return _weapon;
    }
    
    public RangeWeapon GetRangeWeapon()
    {
        return _weapon as RangeWeapon;
    }

    public Weapon GetActiveWeapon()
    {
        // Returns null while the weapon is stowed, which CanReplaceWeapon relies on.
        if (_weapon.IsActive) return _weapon;
        return null;
    }

    public DashPower GetDashPower()
    {
        return _dashPower;
    }

    public Power GetMainPower()
    {
        return _power;
    }

    /// <summary>
    /// Subscribes to the power's events, moves it under the power parent and sets this hero as its
    /// owner. ReplacePower removes the old power's handlers first, so a power is never subscribed
    /// twice.
    /// </summary>
    private void InitializePower(Power power)
    {
        if (!power) return;
        power.OnDestroy += OnPowerDestroy;
        power.OnPowerStackRefusedBecauseFull += OnPowerStackRefusedBecauseFull;
        power.gameObject.transform.SetParent(_powerParent.transform);
        power.SetParent(gameObject);
    }

    /// <summary>
    /// Runs when the held power destroys itself. The reference is cleared before OnPowerReplaced
    /// fires, with null as the new power.
    /// </summary>
    private void OnPowerDestroy(object sender, EventArgs e)
    {
        Power oldPower = _power;
        _power = null;
        OnPowerReplaced?.Invoke(this, (oldPower, null));
    }

    private void OnPowerStackRefusedBecauseFull(Power power)
    {
        Globals.Instance.CurrentLevel.UISoundPlayer.PlaySound(_powerRefusedSoud);
    }

    public bool CanReplacePower()
    {
        // Replacement is allowed when no power is held or the held power is not active.
        return _power == null || !_power.IsActive;
    }
    
    /// <summary>
    /// Returns the previous power, or null when none was held or replacement was refused. The old
    /// power loses its modifiers and handlers. The new one gets the CanTakeItemCount usage cap,
    /// every remembered modifier prefab and the power parent's transform. A null power just removes
    /// the current one. With destroyOldPower false, the old object is left for the caller.
    /// </summary>
    public Power ReplacePower(Power power, bool destroyOldPower = true)
    {
        if (!CanReplacePower())
        {
            Debug.LogWarning("Call CanReplacePower first");
            return null;
        }
        Power oldPower = _power;
        if (oldPower)
        {
            oldPower.RemoveAllModifiers();
            oldPower.OnDestroy -= OnPowerDestroy;
            oldPower.OnPowerStackRefusedBecauseFull -= OnPowerStackRefusedBecauseFull;
        }
        
        _power = power;
        if (_power)
        {
            InitializePower(power);
            _power.MaxUsageCountModifiers.AddSet(CanTakeItemCount);

            foreach (var powerModifierPrefab in _powerModifiersPrefabs)
            {
                power.AddModifierIfPossible(powerModifierPrefab);
            }
            _power.transform.position = _powerParent.transform.position;
            _power.transform.rotation = _powerParent.transform.rotation;
            _power.transform.localScale = _powerParent.transform.localScale;
        }
        
        // The old power is destroyed only after the new one is fully set up.
        if (destroyOldPower && oldPower)
        {
            GameObjectFactory.Destroy(oldPower.gameObject);
        }
        
        OnPowerReplaced?.Invoke(this, (oldPower, power));
        return oldPower;
    }

    public void SetLightActive(bool active)
    {
        foreach (Light c in _personalLights)
        {
            c.gameObject.SetActive(active);
        }
    }

    public void SetCanvasActive(bool active)
    {
        _inGameCanvas.gameObject.SetActive(active);
    }

    public void SetLookAtDirection(Vector3 direction)
    {
        // Very small inputs count as no aim. For example, (0.005, 0, 0.005) has a magnitude of
        // about 0.007, which clears the wanted direction and lets auto-aim run again.
        if(direction.magnitude <=0.01f)
        {
            this._wantedLookAtDirection = null;
            return;
        }
        this._wantedLookAtDirection = direction.normalized;
    }

    public GameObject AimLockedEnemy { get; private set; }

    private void UpdateAutoAim()
    {
        using var autoScope = _profileAutoAim.Auto();
        // Auto-aim only runs when it is turned on and no explicit direction is wanted. Otherwise
        // the else branch keeps or applies the wanted direction.
        if (AutoAimAngle > 0 && !_wantedLookAtDirection.HasValue)
        {
            // Range and search origin come from the range weapon's shoot start position, not from
            // the hero root.
            float range = GetRangeWeapon().GetAutoAimRange();
            Vector3 position = GetRangeWeapon().GetShootStartPosition();
            Globals.GetAttackableEnemiesOption.OrderByKind order = Globals.GetAttackableEnemiesOption.OrderByKind.Distance;
            float? angleBetweenPoint = null;
            // Searches within range of the shoot origin, relative to the last look direction. It
            // requires no wall in between and excludes immune enemies, while enemies that are not
            // awake are also allowed. Results are ordered by distance, with color-shield priority
            // for this hero.
            var enemies = Globals.Instance.GetAttackableCloseEnemies(position, this._lastLookAtDirection, range,
                options: new Globals.GetAttackableEnemiesOption { OnlyAwake = false, NoWall = true,
                    UnderAngle = angleBetweenPoint, OrderBy = order, NoImune = true,
                    IsNotImuneTo = gameObject, ColorShieldInPriority = this});


            // Because the list is ordered by distance, the first entry is the nearest valid enemy,
            // or null when there is none.
            AimLockedEnemy = enemies.FirstOrDefault();
            bool isSameScene = true;
            if (!AimLockedEnemy)
            {
                isSameScene = false;
            }

            // With a locked enemy, the hero faces the vector from itself to the enemy. In this
            // branch the wanted direction is always null, so otherwise the movement input decides.
            Vector3 startLook = AimLockedEnemy && isSameScene
                ? TransformExtension.GetVectorToOtherWithSameY(transform, AimLockedEnemy.transform)
                : _wantedLookAtDirection ?? _playerInputHandler.GetWantedMove();

            _rotationable.LookAtDelta(startLook);

            // Stored so the next frame's enemy search uses the direction actually applied.
            _lastLookAtDirection = startLook;
        }
        else
        {
            // Without a wanted direction the previous facing is kept, so the hero does not snap
            // back to zero.
            _lastLookAtDirection = _wantedLookAtDirection ?? _lastLookAtDirection;
            _rotationable.LookAtDelta(_lastLookAtDirection);
        }
    }

    private void Update()
    {
        // While dead, the hero neither rotates nor searches for targets.
        if (IsDead()) return;
        UpdateAutoAim();
    }
    
    public Collider GetCollider()
    {
        return GetComponent<Collider>();
    }

    public bool IsDead()
    {
        return _health.IsDead;
    }

    private ModifiersKeeper _deadModifierKeeper = null;

    /// <summary>
    /// Every disabling modifier added here belongs to one new keeper, and OnRevived clears them all
    /// in one step. The collider, outline, canvas, indicator and lights are switched off directly
    /// instead.
    /// </summary>
    private void OnLastLifeRemoved(Health a, Component __)
    {
        _deadModifierKeeper = new ModifiersKeeper();
        Debug.Log($"Player #{_playerId}: last life removed");
        _heroModel.GetComponent<AnimatorWrapper>().SetBool("IsDead", true);
        _playerInputHandler.EnableModifiers.AddSet(false, _deadModifierKeeper);
        GetCollider().enabled = false;
        GetComponent<StayOnCamera>().ActiveModifiers.AddSet(false, _deadModifierKeeper);
        _outlinable.enabled = false;
        _inGameCanvas.gameObject.SetActive(false);
        _indicator.gameObject.SetActive(false);
        _ray.EnabledStack.AddSet(false, _deadModifierKeeper);
        SetLightActive(false);

        PlayDeathEffect();

        // The death sound only plays when Globals still reports at least one hero alive.
        if (Globals.Instance.GetAliveHeroes().Any())
        {
            _heroSoundsPlayer.PlayDie();
        }
        
        // The shake is triggered before the shaker is disabled.
        _playerInputHandler.GamepadShaker?.Shake(0.5f, 0, 0.5f);
        _playerInputHandler.GamepadShaker?.SetEnabled(false);
    }

    private void OnLifeRemoved(Health a , Health.TakeDamageEventArgs __)
    {
        _playerInputHandler.GamepadShaker?.Shake(0f, 0.3f, 0.5f);
    }

    /// <summary>
    /// Clearing the keeper undoes every modifier added at death. Canvas and lights are switched
    /// back on even if _displayCanvas or _displayLight was false in Awake.
    /// </summary>
    private void OnRevived(Health a)
    {
        _deadModifierKeeper?.ClearAllInstantiated();
        _deadModifierKeeper = null;
        
        _heroModel.GetComponent<AnimatorWrapper>().SetBool("IsDead", false);
        GetComponent<Collider>().enabled = true;
        _outlinable.enabled = true;
        _inGameCanvas.gameObject.SetActive(true);
        _indicator.gameObject.SetActive(true);
        SetLightActive(true);

        StopDeathEffect();
        
        // A two-second immunity is added only when the hero is active in the hierarchy. The
        // coroutine runs on Globals, so the removal still happens if the hero is disabled during
        // the wait.
        if (gameObject.activeInHierarchy)
        {
            var imuneModifier =_health.ImuneModifier.AddSet(true); 
            CoroutineUtils.StartCoroutineDoAfterXSec(Globals.Instance, 2f,
                () => { imuneModifier.RemoveFromStack(); });
        }

        _playerInputHandler.GamepadShaker?.SetEnabled(true);
        _playerInputHandler.GamepadShaker?.Shake(0.5f, 0, 0.5f);
    }

    public AnimatorWrapper GetAnimator()
    {
        return _heroModel.GetComponent<AnimatorWrapper>();
    }

    public AnimationStateEventManager GetAnimationStateEventManager()
    {
        return GetComponent<AnimationStateEventManager>();
    }

    /// <summary>
    /// Acts as a stack: GetTakeable returns the most recently added entry.
    /// </summary>
    private List<ITakeable> _takeables = new List<ITakeable>();

    public bool IsTakeableAvailable()
    {
        return _takeables.Any();
    }

    public void AddTakeable(ITakeable takeable)
    {
        // Duplicates are refused, so each takeable appears at most once.
        if (_takeables.Contains(takeable))
        {
            Debug.LogWarning($"Takeable {takeable} already added. Ignore...");
            return;
        }
        _takeables.Add(takeable);
    }

    public void SetNotTakeable(ITakeable takeable)
    {
        _takeables.Remove(takeable);
    }

    public ITakeable GetTakeable()
    {
        // A destroyed Unity object cast to MonoBehaviour tests false, so entries destroyed without
        // calling SetNotTakeable are filtered out here.
        if (_takeables.Any(t => !(MonoBehaviour)t))
        {
            Debug.LogError("Error: Null takeable detected => cleanup");
            _takeables = _takeables.Where(t => (MonoBehaviour)t).ToList();
        }
        // Returns null when the list is empty.
        return _takeables.LastOrDefault();
    }

    public void TakeTakeableDrop()
    {
        ITakeable takeable = GetTakeable();
        if (takeable != null)
        {
            // The before and after events wrap HeroTake, so listeners can watch both sides of the
            // pickup.
            OnBeforeTakeableTaken?.Invoke(takeable);
            takeable.HeroTake(this);
            OnTakeableTaken?.Invoke(takeable);
        }
    }


    public void AddAmelioration(HeroAmelioration heroAmelioration, bool playEffect = true)
    {
        // The effect takes its color and material from the hero's synergy for this amelioration.
        // The record in SavedInfo and the local list happen whether or not the effect plays.
        if (playEffect)
        {
            SynergyInfo synergyInfo = heroAmelioration.GetSynergyForHero(this);
            _getUpgradeVFX.SetStartColor(synergyInfo.Color);
            _getUpgradeVFX.SetSharedMaterial(synergyInfo.ParticleMaterial);
            _getUpgradeVFX.Play();
        }
        SavedInfo.Instance.AddGotUpgrade(heroAmelioration);
        _ameliorations.Add(heroAmelioration);
        OnGotAmelioration?.Invoke(this, heroAmelioration);
    }

    public IEnumerable<HeroAmelioration> GetAmeliorationsWithName(string ameliorationName)
    {
        return _ameliorations.Where(a => a.Name == ameliorationName);
    }

    /// <summary>
    /// Fetches ColorInfo on first use or after the cached reference was lost, and logs an error
    /// when the component is missing.
    /// </summary>
    public ColorInfo GetColorInfo()
    {
        if (!_colorInfo)
        {
            _colorInfo = GetComponent<ColorInfo>();
            if (!_colorInfo)
            {
                Debug.LogError("No color info on hero " + this.name + " ?");
            }
        }

        return _colorInfo;
    }

    public ColorInfoData GetColorInfoData()
    {
        if (GetColorInfo())
        {
            return GetColorInfo().Data;
        }

        return null;
    }

    private void AddModifierOnPowerIfPossible(GameObject powerModifierPrefab, Power power)
    {
        if (power)
        {
            power.AddModifierIfPossible(powerModifierPrefab);
        }
    }

    /// <summary>
    /// Applies the modifier to the dash and main powers now, and remembers it so that ReplacePower
    /// adds it to later main powers. The dash power is never replaced here.
    /// </summary>
    public void AddPowerModifier(GameObject powerModifierPrefab)
    {
        AddModifierOnPowerIfPossible(powerModifierPrefab, _dashPower);
        AddModifierOnPowerIfPossible(powerModifierPrefab, _power);
        _powerModifiersPrefabs.Add(powerModifierPrefab);
    }

    public void TeleportTo(Vector3 teleportPosition)
    {
        // Camera following is suspended for 0.1 seconds through a removable modifier while the
        // rigidbody jumps, with the height forced to zero.
        SetModifier<bool> enabledModifier = GetComponent<StayOnCamera>().ActiveModifiers.AddSet(false);
        
        GetComponent<Rigidbody>().position = teleportPosition.WithY( 0f);

        CoroutineUtils.StartCoroutineDoAfterXSec(this, 0.1f, () => enabledModifier.RemoveFromStack());
        
        _playerInputHandler.GamepadShaker?.Shake(0.25f, 0, 0.5f);
    }
    
    /// <summary>
    /// Boss rooms use the center of their first entry, and other rooms use the center of their
    /// bounds. First throws if a boss room has no entries.
    /// </summary>
    public void TeleportTo(MapGenerator.RoomInfo roomInfo)
    {
        Vector3 position;
        if (roomInfo.TryGetComponent(out BossRoom boss))
        {
            position = roomInfo.GetEntries().First().GetBoundsCenterPosition();
        }
        else
        {
            position = roomInfo.GetBounds().center;
        }

        TeleportTo(position);
    }

    private void OnLoseCrown(bool destroyCrown)
    {
        HeroStats.OnCrownLost();
        AllOnCrownLost?.Invoke(this);
        // The lose-crown sound is skipped when the crown was destroyed.
        if (!destroyCrown)
        {
            _heroSoundsPlayer.PlayLoseCrown();
        }
    }

    private void OnTakeCrown()
    {
        HeroStats.OnCrownTaken();
        AllOnCrownTaken?.Invoke(this);
        _heroSoundsPlayer.PlayGotCrown();
        _playerInputHandler.GamepadShaker?.Shake(0.25f, 0, 0.5f);
        
        LocalizedString title =
            new LocalizedString("Default", "NOTIFICATION_Player_Got_Crown");
        // The displayed number is one-based: PlayerIndex 0 shows as 1.
        title.AddOrSetParameter("PlayerIndex", PlayerIndex + 1);
        Globals.Instance.GlobalNotification.Publish(title,
            _colorInfo.Data.MainColor, 2);
    }

    public void InstanciateAndAddHeroModfiier(GameObject heroModifierPrefab)
    {
        // The modifier is created as a child of the hero at the hero's position and rotation, then
        // initialized.
        GameObject go = GameObjectFactory.Instantiate(heroModifierPrefab, transform.position, transform.rotation, transform);
        AddHeroModfiier(go.GetComponent<HeroModifier>());
    }
    
    public void AddHeroModfiier(HeroModifier heroModifier)
    {
        heroModifier.Initialize(this);
        _modifiers.Add(heroModifier);
    }

    /// <summary>
    /// Builds the "PLAYER_X" string with a one-based player number and the color's tag value as
    /// parameters.
    /// </summary>
    public static LocalizedString GetLocalizedPlayerIdForDisplay(int playerIndex, Color color)
    {
        LocalizedString stringId =
            new LocalizedString("Default", "PLAYER_X");
        stringId.AddOrSetParameter("PlayerIndex", playerIndex + 1);
        stringId.AddOrSetParameter("Color", color.GetColorBaliseValue());
        return stringId;
    }
    public LocalizedString GetLocalizedPlayerIdForDisplay()
    {
        return GetLocalizedPlayerIdForDisplay(PlayerIndex, _colorInfo.MainColor);
    }

    private void PlayDeathEffect()
    {
        _deathEffect.Play();
    }

    /// <summary>
    /// Stops the current effect and clones it in place under the same parent, ready for the next
    /// death. The old instance is then detached and given ActionOnParticleSystemFinish so it can
    /// play out on its own, and the field points at the fresh copy.
    /// </summary>
    private void StopDeathEffect()
    {
        _deathEffect.Stop();
        GameObject go = GameObjectFactory.Instantiate(_deathEffect.gameObject, _deathEffect.transform.position,
            _deathEffect.transform.rotation, _deathEffect.transform.parent);
        _deathEffect.transform.SetParent(null);
        _deathEffect.gameObject.AddComponent<ActionOnParticleSystemFinish>();
        _deathEffect = go.GetComponent<VisualEffectWrapper>();
    }

    private int[] _gottenMedals;
    private float _allLevelsScore;
    public ReadOnlyArray<int> GottenMedals => _gottenMedals;
    public float AllLevelsScore => _allLevelsScore;

    public void AddMedal(int medalIndex, float associatedScore)
    {
        // The counter for the medal index goes up by one, and the score is added to the running
        // total for all levels.
        _gottenMedals[medalIndex]++;
        _allLevelsScore += associatedScore;
    }

    private List<IPet> _pets;
    
    /// <summary>
    /// Duplicates are not checked, so the same pet can be added twice and RemovePet removes only
    /// one entry.
    /// </summary>
    public void AddPet(IPet pet)
    {
        _pets.Add(pet);
    }

    public void RemovePet(IPet pet)
    {
        _pets.Remove(pet);
    }

    public IEnumerable<IPet> GetPets()
    {
        return _pets;
    }
}
