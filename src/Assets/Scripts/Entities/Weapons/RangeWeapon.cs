/*
 * Drives a ranged weapon. It tracks ammunition, fire-rate cooldown, reloads and multi-salvo
 * bursts, and spawns projectiles in a fan around the aim direction, optionally steered toward
 * enemies inside an auto-aim cone. Almost every stat is read through a ModifierStack computed over
 * its serialized base value, so outside code changes behaviour by pushing modifiers rather than
 * editing fields. The base Weapon's start and release calls reach InternalStartAttack and
 * InternalReleaseAttack, which set the shooting state and animator parameters. Update then
 * advances reloads, attack-speed ramp-up, shooter slowdown, pending burst salvos and deferred
 * releases each frame. Every projectile passes through the private InstantiateProjectile, which
 * notifies RangeWeaponModifiers before and after launch and attaches projectile modifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Modifiers;
using UnityEngine;
using Random = UnityEngine.Random;

public abstract class RangeWeapon : Weapon
{
    /// <summary>
    /// Key under which Update disables attacking when the magazine is empty; RefillMunition
    /// re-enables attacking with the same key.
    /// </summary>
    private const string DisableAttackNeededReloadKey = "NeededReload";

    [Header("Stats")]
    [SerializeField]
    private float _attackSpeed = 1f;

    /// <summary>
    /// Only a positive value turns on ramp-up (see HaveAttackSpeedAcceleration). Each new shoot
    /// then starts at zero attack speed, and Update raises it by this amount per second until it
    /// reaches _attackSpeed. The default of -1 disables ramp-up.
    /// </summary>
    [SerializeField]
    private float _attackSpeedAcceleration = -1f;

    [SerializeField]
    private float _damage = 1f;

    [SerializeField]
    private int _bulletPerShoot = 1;

    /// <summary>
    /// Total fan width in degrees, shared evenly across the bullets of one salvo. For example, 3
    /// bullets with 45 give offsets of -22.5, 0 and +22.5 around the aim.
    /// </summary>
    [SerializeField]
    private float _bulletPerShotFullAngle = 45f;

    [SerializeField]
    private int _munitionMax = 10;

    [SerializeField]
    private float _reloadTimeMax = 2f;

    [SerializeField]
    private float _range = 3f;

    [SerializeField]
    [Tooltip("Destroy the bullet only if it goes beyond the circle of radius _range arround the parent.")]
    private bool _computeRangeWithParentPosition = true;

    [SerializeField]
    private float _speed = 1f;

    [SerializeField]
    private SN<float> _speedAcceleration = null;

    [SerializeField]
    private float _shooterSpeedMultiplierWhenShooting = 1f;

    /// <summary>
    /// When zero or positive, Update lowers the move-speed multiplier by this much per second while
    /// shooting, stopping at _shooterSpeedMultiplierWhenShooting. When negative, the target
    /// multiplier applies at once.
    /// </summary>
    [SerializeField]
    private float _shooterSpeedMultiplierWhenShootingDecceleration = -1f;

    [SerializeField]
    private float _shootAnimationSpeedMultiplier = 1f;

    /// <summary>
    /// Full width of the auto-aim cone in degrees. Only a value above zero after
    /// AutoAimAngleModifier enables the target search, and half of it is allowed on each side of
    /// the aim.
    /// </summary>
    [SerializeField]
    private float _autoAimAngle = -1f;

    /// <summary>
    /// Number of salvos in one burst. InstantiateProjectiles queues this many; each one costs one
    /// ammo and they are spaced by _timeBetweenRafaleBullet.
    /// </summary>
    [SerializeField]
    private int _rafaleBulletCount = 1;

    [SerializeField]
    private float _timeBetweenRafaleBullet = 0.1f;

    [SerializeField]
    private SN<float> _wallKillDelay = null;

    [SerializeField]
    private UnityEngine.GameObject _projectilePrefab;

    [SerializeField]
    private UnityEngine.Vector3 _offsetPosition;

    [SerializeField]
    private bool UseParentForShootPosition;

    /// <summary>
    /// Random spread in degrees. Each bullet is turned by a uniform value within plus or minus half
    /// of this, then scaled by InternalGetPrecisionAngleRatio.
    /// </summary>
    [SerializeField]
    private float _unprecisionAngle;

    [SerializeField]
    private float _goTroughEnemies;

    /// <summary>
    /// When true, the aim direction comes from the parent's Rotationable; otherwise it comes from
    /// one on this object.
    /// </summary>
    [SerializeField]
    private bool _useParentRotationable = true;

    /// <summary>
    /// FinishReload computes this stack over a base of true and plays the reload-end sound only
    /// when the result is true.
    /// </summary>
    public Modifiers.ModifierStack<bool> EndSoundReloadEnabledModifiers =
        new Modifiers.ModifierStack<bool>();

    [SerializeField]
    private float _soundVolumes = 1f;

    [SerializeField]
    private ShakeInfo _shakeInfo;

    [SerializeField]
    private VisualEffectWrapper _muzzleVisualEffect;

    /// <summary>
    /// Each prefab listed here is attached to projectiles through
    /// ProjectileModifierInstanciator.InstanciateModifierOnProjectile, subject to the
    /// include/exclude filtering in InitializeProjectile.
    /// </summary>
    [SerializeField]
    [UnityEngine.Tooltip("In case you don't want to use an initiator: 100% drop chance")]
    private List<UnityEngine.GameObject> _projectileModifiersPrefabs = new List<GameObject>();

    public Modifiers.ModifierStack<float> DamageModifier = new Modifiers.ModifierStack<float>();

    /// <summary>
    /// Awake links this stack to DamageModifier. Mini projectiles use its value computed over a
    /// base of 1 as their damage override.
    /// </summary>
    public Modifiers.ModifierStack<float> MinibulletDamageModifier =
        new Modifiers.ModifierStack<float>();

    public Modifiers.ModifierStack<float> AttackSpeedModifier =
        new Modifiers.ModifierStack<float>();

    public Modifiers.ModifierStack<float> UnprecisionAngleModifier =
        new Modifiers.ModifierStack<float>();

    public Modifiers.ModifierStack<float> BulletPerShotModifier =
        new Modifiers.ModifierStack<float>();

    public Modifiers.ModifierStack<float> BulletPerShotFullAngleModifier =
        new Modifiers.ModifierStack<float>();

    public Modifiers.ModifierStack<float> MunitionMaxModifier = new Modifiers.ModifierStack<float>();

    public Modifiers.ModifierStack<float> ReloadTimeMaxModifier =
        new Modifiers.ModifierStack<float>();

    public Modifiers.ModifierStack<float> RangeModifier = new Modifiers.ModifierStack<float>();

    public Modifiers.ModifierStack<float> SpeedModifier = new Modifiers.ModifierStack<float>();

    public Modifiers.ModifierStack<float> GoThroughModifier = new Modifiers.ModifierStack<float>();

    /// <summary>
    /// Awake links both private stacks to AttackSpeedModifier. Burst spacing divides
    /// _timeBetweenRafaleBullet by the rafale stack computed over 1.
    /// </summary>
    private Modifiers.ModifierStack<float> _shootAnimationSpeedModifier =
        new Modifiers.ModifierStack<float>();

    private Modifiers.ModifierStack<float> _timeBetweenRafaleBulletModifier =
        new Modifiers.ModifierStack<float>();

    public Modifiers.ModifierStack<float> AutoAimAngleModifier = new Modifiers.ModifierStack<float>();

    public Modifiers.ModifierStack<float> MoveSpeedWhileShootingModifier =
        new Modifiers.ModifierStack<float>();

    public Modifiers.ModifierStack<float> CameraShakeModifier = new Modifiers.ModifierStack<float>();

    /// <summary>
    /// Conditional projectile modifiers. InitializeProjectile calls
    /// InstanciateModifierToProjectileIfWanted on each entry, and AddProjectileModifierInstanciator
    /// can replace entries that share a UniqueName.
    /// </summary>
    [SerializeField]
    private List<ProjectileModifierInstanciator> _projectileModifiersInstanciators =
        new List<ProjectileModifierInstanciator>();

    /// <summary>
    /// Set by the animation-start callback and cleared by the end callback. While it is true, a
    /// non-continuous start does not fire the trigger again, and CanBeSetToInactive returns false.
    /// </summary>
    [ReadOnlyField]
    [SerializeField]
    protected bool _animationOnGoing;

    /// <summary>
    /// Time of the last salvo. Starting at negative infinity lets the very first shot pass
    /// CanAttack's cooldown check.
    /// </summary>
    [ReadOnlyField]
    [SerializeField]
    private float _lastShootTime = float.NegativeInfinity;

    [ReadOnlyField]
    [SerializeField]
    private int _currentMunition;

    /// <summary>
    /// Time.time when the current reload began, or -1 when no reload is running; IsReloading reads
    /// its sign.
    /// </summary>
    [ReadOnlyField]
    [SerializeField]
    private float _reloadTime = -1f;

    /// <summary>
    /// Salvos still owed in the current burst. Update fires one whenever the spacing has elapsed
    /// and no reload runs, and InternalReleaseAttack defers release while this is positive.
    /// </summary>
    [ReadOnlyField]
    [SerializeField]
    private int _rafaleBulletToShoot = 0;
    private InstantiateProjectileInfo _defaultInstantiateProjectileInfo =
        new InstantiateProjectileInfo();

    /// <summary>
    /// Shared settings for mini projectiles: half scale, no start, end or collision effects,
    /// explosion removed and go-through forced to 1. Because WithProjectileModifiers is false and
    /// there is no include list, InitializeProjectile attaches no modifiers.
    /// InstantiateMiniProjectile rewrites the damage and range overrides on this single instance at
    /// every call.
    /// </summary>
    private InstantiateProjectileInfo _miniBulletInstantiateProjectileInfo =
        new InstantiateProjectileInfo()
        {
            WithProjectileModifiers = false,
            ExcludedModifiersTypes = new() { typeof(HomingProjectileModifier) },
            Scale = 0.5f,
            SetWeaponArgs = new Projectile.SetWeaponArgs()
            {
                OnCollisionEffect = false,
                OnEndEffect = false,
                OnStartEffect = false,
                RemoveExplode = true,
                GoThroughOverride = 1f,
            },
        };

    /// <summary>
    /// Attack speed currently in effect. Each shooting start sets it to 0 when ramp-up is on and to
    /// _attackSpeed otherwise; CanAttack reads it through AttackSpeedModifier.
    /// </summary>
    [ReadOnlyField]
    [SerializeField]
    private float _currentAttackSpeed;

    [SerializeField]
    private AudioClip _instanciateBulletSound;

    [SerializeField]
    private AudioClip _reloadStartsSound;

    [SerializeField]
    private AudioClip _reloadEndsSound;
    /// <summary>
    /// Multiply entry that Initialize adds to the parent Movable's move-speed stack. Update
    /// rewrites it every frame, and OnDestroy removes it from the stack.
    /// </summary>
    private Modifiers.MultiplyFloatModifier _moveSpeedModifier;

    /// <summary>
    /// True from InternalStartAttack until StopShooting or the end of the attack animation. While
    /// it is set, further starts return early and StartReload does nothing.
    /// </summary>
    [ReadOnlyField]
    [SerializeField]
    private bool _shootStarted;

    [SerializeField]
    private string _animationKey = "Shoot";

    /// <summary>
    /// When true, the animator bool stays on for the whole time the attack is held; otherwise one
    /// trigger fires per start.
    /// </summary>
    protected abstract bool ContinuousAnimation { get; }

    /// <summary>
    /// Set when a release arrives during a burst or while CanReleaseAttack is false; Update calls
    /// ReleaseAttack every frame until the release goes through.
    /// </summary>
    protected bool _wantRelease;
    /// <summary>
    /// When true, InternalStartAttack still sets the animator and shooting state while CanAttack is
    /// false, for example during cooldown.
    /// </summary>
    protected abstract bool AllowStartShootingEvenIfCantShoot { get; }

    /// <summary>
    /// When true, InternalDisableAttack remembers whether shooting was on, so that
    /// InternalEnableAttack can restart it.
    /// </summary>
    protected abstract bool KeepShootStartedStateWhenDisable { get; }
    /// <summary>
    /// Cleared once consumed by InternalEnableAttack; set or cleared by the WhileDisabled overrides
    /// and by InternalDisableAttack.
    /// </summary>
    protected bool _wantToShootWhenEnableAgain;
    public GameObject ProjectilePrefab => _projectilePrefab;
    public Vector3 RawOffsetPosition => _offsetPosition;
    public string AnimationKey => _animationKey;

    public float AttackSpeedAcceleration => _attackSpeedAcceleration;
    public bool HaveAttackSpeedAcceleration => _attackSpeedAcceleration > 0;

    public bool ComputeRangeWithParentPosition => _computeRangeWithParentPosition;

    /// <summary>
    /// Converted from the serialized field; stays null unless a value is set on that field.
    /// </summary>
    public float? SpeedAcceleration => _speedAcceleration;

    public event System.Action<RangeWeapon> OnStartShooting;
    public float CurrentAttackSpeed => _currentAttackSpeed;
    public event System.Action<RangeWeapon, Projectile> OnProjectileShooted;
    public event System.Action<RangeWeapon> OnReloadStarted;
    public event System.Action<RangeWeapon> OnReloadCanceled;
    public event System.Action<RangeWeapon> OnReloadCompleted;
    public event System.Action<RangeWeapon, int> OnAmmoCountChanged;
    public event System.Action<RangeWeapon, int> OnAmmoMaxChanged;
    public event System.Action<RangeWeapon> OnInstanciatedProjectileSalve;

    public IEnumerable<RangeWeaponModifier> RangeWeaponModifiers =>
        _weaponModifiers.OfType<RangeWeaponModifier>();

    /// <summary>
    /// Setting true stamps the current time as the reload start; setting false stores -1.
    /// </summary>
    public bool IsReloading
    {
        get => _reloadTime >= 0;
        private set => _reloadTime = value ? Time.time : -1;
    }

    public int CurrentMunition => _currentMunition;
    /// <summary>
    /// Elapsed share of the modified reload time, not clamped. For example, a reload started at
    /// t=10 with a 2 s reload gives 0.5 at t=11. The value only has meaning while IsReloading is
    /// true.
    /// </summary>
    public float ReloadProgress =>
        (Time.time - _reloadTime) / GetReloadTimeMaxModifiedValue();

    /// <summary>
    /// Ammo fractions used by IsInFirstBulletsAmmo and IsInLastBulletsAmmo.
    /// </summary>
    public const float FirstBulletRatio = 0.8f;
    public const float LastBulletRatio = 0.2f;

    public bool ShootStarted => _shootStarted;

    /// <summary>
    /// Fills the magazine from the raw base maximum before any modifier applies, then registers
    /// animation events on whichever manager is already assigned. It links the derived stacks and
    /// subscribes to max-ammo changes, so that a later shrink of the maximum clamps the current
    /// ammo.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        _currentMunition = _munitionMax;
        SetAnimationStateEventManager(_animationStateEventManager);
        MinibulletDamageModifier.AddLink(DamageModifier);
        _shootAnimationSpeedModifier.AddLink(AttackSpeedModifier);
        _timeBetweenRafaleBulletModifier.AddLink(AttackSpeedModifier);
        MunitionMaxModifier.OnStackChanged += OnMunitionMaxChanged;
    }

    /// <summary>
    /// Unregisters the animation handlers and takes the move-speed entry out of the parent's stack
    /// so the parent stops being slowed, then disposes the modifier stacks.
    /// </summary>
    private void OnDestroy()
    {
        UnregisterToAnimationEvents();
        if (_moveSpeedModifier != null)
        {
            _moveSpeedModifier.RemoveFromStack();
            _moveSpeedModifier = null;
        }

        DamageModifier?.Dispose();
        MinibulletDamageModifier?.Dispose();
        AttackSpeedModifier?.Dispose();
        GoThroughModifier?.Dispose();
        UnprecisionAngleModifier?.Dispose();
        BulletPerShotModifier?.Dispose();
        BulletPerShotFullAngleModifier?.Dispose();
        MunitionMaxModifier?.Dispose();
        ReloadTimeMaxModifier?.Dispose();
        RangeModifier?.Dispose();
        SpeedModifier?.Dispose();
        _timeBetweenRafaleBulletModifier?.Dispose();
        _shootAnimationSpeedModifier?.Dispose();
        AutoAimAngleModifier?.Dispose();
    }

    private void UnregisterToAnimationEvents()
    {
        _animationStateEventManager?.UnregisterKeyTime(_animationKey, OnAttackTime);
        _animationStateEventManager?.UnregisterStart(_animationKey, OnAttackAnimationStart);
        _animationStateEventManager?.UnregisterEnd(_animationKey, OnAttackAnimationEnd);
    }

    /// <summary>
    /// Unregistering first keeps the same handlers from being added twice when this runs again, for
    /// example in OnEnable after Awake.
    /// </summary>
    private void RegisterToAnimationEvents()
    {
        UnregisterToAnimationEvents();
        _animationStateEventManager?.RegisterKeyTime(_animationKey, OnAttackTime);
        _animationStateEventManager?.RegisterStart(_animationKey, OnAttackAnimationStart);
        _animationStateEventManager?.RegisterEnd(_animationKey, OnAttackAnimationEnd);
    }


    /// <summary>
    /// Moves the three animation subscriptions from the previous manager to the new one; either
    /// manager may be null.
    /// </summary>
    private void SetAnimationStateEventManager(AnimationStateEventManager animationStateEventManager)
    {
        UnregisterToAnimationEvents();
        _animationStateEventManager = animationStateEventManager;
        RegisterToAnimationEvents();
    }

    /// <summary>
    /// Binds to the first AnimationStateEventManager found under the parent and tints the muzzle
    /// effect with the parent's emissive colour when a ColorInfo is present. It also adds a neutral
    /// ×1 multiplier to the parent Movable's move speed, which Update then drives.
    /// </summary>
    public override void Initialize(GameObject parent)
    {
        base.Initialize(parent);
        SetAnimationStateEventManager(parent.GetComponentInChildren<AnimationStateEventManager>());

        if (_muzzleVisualEffect
            && parent.TryGetComponent<ColorInfo>(out var colorInfo))
        {
            _muzzleVisualEffect.SetVector4("Color", colorInfo.EmitiveColor);
            _muzzleVisualEffect.SetVector4("Smoke Color", colorInfo.EmitiveColor);
            _muzzleVisualEffect.SetFloat("Smoke Size", 1f);
        }

        Movable movable = parent.GetComponent<Movable>();
        if (movable)
        {
            _moveSpeedModifier = movable.MoveSpeedModifierStack.AddMultiply(1);
        }

        if (_projectilePrefab == null)
        {
            Debug.LogWarning("No projectile prefab specified.");
        }
    }

    /// <summary>
    /// Runs Initialize with the other weapon's parent, then copies that weapon's animator and event
    /// manager fields directly.
    /// </summary>
    public override void InitializeWithOtherWeapon(Weapon weapon)
    {
        base.InitializeWithOtherWeapon(weapon);
        RangeWeapon rangeWeapon = (RangeWeapon)weapon;
        Initialize(rangeWeapon.GetParent());
        _animator = rangeWeapon._animator;
        _animationStateEventManager = rangeWeapon._animationStateEventManager;
    }

    /// <summary>
    /// The cooldown is 1 divided by the modified current attack speed. For example, a speed of 4
    /// allows a new salvo 0.25 s after the last one. A speed of zero means no cooldown, and the
    /// comparison is strict.
    /// </summary>
    public override bool CanAttack()
    {
        if (!IsAttackEnabled)
        {
            return false;
        }

        float calculatedAttackSpeed = GetCurrentAttackSpeedModifiedValue();
        float cooldownTime = calculatedAttackSpeed == 0
            ? 0
            : 1 / calculatedAttackSpeed;

        return Time.time > _lastShootTime + cooldownTime;
    }

    protected virtual void RangeWeaponInternalStartAttack()
    {
    }

    /// <summary>
    /// Cancels any running reload, then returns early if a shoot is already in progress. This keeps
    /// repeated starts from re-triggering the animation or restarting the attack-speed ramp.
    /// </summary>
    protected override void InternalStartAttack()
    {
        base.InternalStartAttack();
        if (!CanAttack() && !AllowStartShootingEvenIfCantShoot)
        {
            return;
        }

        if (IsReloading)
        {
            CancelReload();
        }

        if (_shootStarted)
        {
            return;
        }

        if (_animator && !string.IsNullOrEmpty(_animationKey))
        {
            _animator.SetFloat("ShootAnimationSpeedMultiplier",
                GetShootAnimationSpeedMultiplierModifiedValue());
            if (ContinuousAnimation)
            {
                _animator.SetBool(_animationKey, true);
            }
            else
            {
                if (!_animationOnGoing)
                {
                    _animator.SetTrigger(_animationKey, true);
                }
            }
        }

        // With ramp-up on, each new shoot starts from zero speed, so CanAttack uses no cooldown
        // until Update raises it.
        _currentAttackSpeed = HaveAttackSpeedAcceleration ? 0 : _attackSpeed;
        OnStartShooting?.Invoke(this);
        _shootStarted = true;
        RangeWeaponInternalStartAttack();
    }

    /// <summary>
    /// Clears the shooting flag and drops any remaining burst salvos. Only continuous animations
    /// need their bool reset; non-continuous ones used a trigger.
    /// </summary>
    protected virtual void StopShooting()
    {
        _shootStarted = false;
        _rafaleBulletToShoot = 0;
        if (_animator && !string.IsNullOrEmpty(_animationKey) && ContinuousAnimation)
        {
            _animator.SetBool(_animationKey, false);
        }
    }

    public override void CancelAttack()
    {
        base.CancelAttack();
        if (_shootStarted)
        {
            StopShooting();
        }
    }

    protected virtual bool CanReleaseAttack()
    {
        return true;
    }

    protected virtual void RangeWeaponInternalReleaseAttack()
    {
    }

    private void RealReleaseAttack()
    {
        if (!_shootStarted)
        {
            return;
        }

        RangeWeaponInternalReleaseAttack();
        StopShooting();
    }

    /// <summary>
    /// Defers the release through _wantRelease while burst salvos remain or CanReleaseAttack
    /// refuses, so a burst always completes. Once it goes through, the base release runs, and
    /// RealReleaseAttack acts only if a shoot had started.
    /// </summary>
    protected override void InternalReleaseAttack()
    {
        if (_rafaleBulletToShoot > 0)
        {
            _wantRelease = true;
            return;
        }

        if (!CanReleaseAttack())
        {
            _wantRelease = true;
            return;
        }

        base.InternalReleaseAttack();
        _wantRelease = false;
        RealReleaseAttack();
    }

    private void StartAndReleaseAttack()
    {
        StartAttack();
        ReleaseAttack();
    }


    /// <summary>
    /// Runs a full start and release in one call. It does nothing during cooldown or while
    /// attacking is disabled, because CanAttack is checked first.
    /// </summary>
    public void FastShoot()
    {
        if (!CanAttack())
        {
            return;
        }

        StartAndReleaseAttack();
    }

    /// <summary>
    /// Runs its steps in a fixed order each frame: reload trigger, attack-speed ramp, shooter
    /// speed, burst salvo, deferred release, then reload completion.
    /// </summary>
    protected virtual void Update()
    {
        // An empty magazine with zero or negative reload time is refilled at once. Otherwise
        // attacking is locked under the reload key and a reload starts. StartReload returns early
        // while shooting, so this check repeats every frame until the reload begins.
        if (NeedReload())
        {
            if (GetReloadTimeMaxModifiedValue() <= 0)
            {
                RefillAllMunitions();
            }
            else
            {
                DisableAttack(DisableAttackNeededReloadKey);
                StartReload();
            }
        }

        if (_shootStarted
            && HaveAttackSpeedAcceleration
            && _currentAttackSpeed < _attackSpeed)
        {
            // For example, acceleration 2 and target speed 4 reach full speed after 2 s of
            // holding; the clamp keeps it from going past the target.
            _currentAttackSpeed +=
                _attackSpeedAcceleration * Time.deltaTime;
            if (_currentAttackSpeed > _attackSpeed)
            {
                _currentAttackSpeed = _attackSpeed;
            }
        }

        if (_moveSpeedModifier != null)
        {
            // When not shooting, the multiplier goes back to 1 every frame.
            float speed = 1f;
            if (_shootStarted)
            {
                // For example, deceleration 2 and target 0.5 take the multiplier from 1 down to
                // 0.5 in 0.25 s.
                if (_shooterSpeedMultiplierWhenShootingDecceleration >= 0)
                {
                    speed = _moveSpeedModifier.Get()
                            - (_shooterSpeedMultiplierWhenShootingDecceleration * Time.deltaTime);
                    if (speed < _shooterSpeedMultiplierWhenShooting)
                    {
                        speed = _shooterSpeedMultiplierWhenShooting;
                    }
                }
                else
                {
                    speed = _shooterSpeedMultiplierWhenShooting;
                }

                // After the modifiers apply, a weapon configured to slow its shooter (target at
                // most 1) is capped at 1, so modifiers cannot make it speed the shooter up.
                speed = MoveSpeedWhileShootingModifier.Compute(speed, true);

                if (_shooterSpeedMultiplierWhenShooting <= 1
                    && speed >= 1)
                {
                    speed = 1;
                }
            }

            _moveSpeedModifier.Set(speed);
        }


        if (IsReloading == false)
        {
            // For example, a spacing of 0.1 with the stack computing 2 over base 1 gives 0.05 s
            // between salvos. The spacing is measured from _lastShootTime, which every salvo
            // updates.
            float cooldown =
                _timeBetweenRafaleBullet / _timeBetweenRafaleBulletModifier.Compute(1, true);
            if (_rafaleBulletToShoot > 0 && Time.time - _lastShootTime > cooldown)
            {
                InstantiateProjectilesSalve();
            }
        }

        if (_wantRelease)
        {
            ReleaseAttack();
        }

        // Completion happens once the elapsed time exceeds the modified reload time. FinishReload
        // refills the magazine, which also lifts the reload lock.
        if (IsReloading && Time.time - _reloadTime > GetReloadTimeMaxModifiedValue())
        {
            FinishReload();
        }
    }

    /// <summary>
    /// A null clip is ignored. The volume is scaled by _soundVolumes, and the sound plays at the
    /// weapon's position through the current level's SoundPlayer.
    /// </summary>
    private void PlaySound(AudioClip audioClip, float volume = 1)
    {
        if (audioClip == null)
        {
            return;
        }

        Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(
            audioClip,
            transform.position,
            _soundVolumes * volume
        );
    }

    /// <summary>
    /// Plays the muzzle effect once per projectile, then chooses modifiers. With modifiers on,
    /// every entry is used except excluded types; with them off, only included types are used, or
    /// none when there is no include list. The same rule is applied separately to the
    /// instanciators, which decide for themselves through IfWanted, and to the plain prefabs, which
    /// are always attached.
    /// </summary>
    protected virtual void InitializeProjectile(Projectile projectile,
        bool withModifiers = true,
        List<System.Type> excludeModfiers = null,
        List<System.Type> includeModifiers = null)
    {
        if (_muzzleVisualEffect)
        {
            _muzzleVisualEffect.Play();
        }

        List<ProjectileModifierInstanciator> projectileModifierInstanciators
            = withModifiers
                ? (excludeModfiers != null
                    ? _projectileModifiersInstanciators
                        .Where(p => !excludeModfiers.Contains(p.GetProjectileModifierType()))
                        .ToList()
                    : _projectileModifiersInstanciators)
                : (includeModifiers != null
                    ? _projectileModifiersInstanciators
                        .Where(p => includeModifiers.Contains(p.GetProjectileModifierType()))
                        .ToList()
                    : new List<ProjectileModifierInstanciator>());

        foreach (ProjectileModifierInstanciator projectileModifierInstanciator in
            projectileModifierInstanciators)
        {
            projectileModifierInstanciator.InstanciateModifierToProjectileIfWanted(projectile);
        }

        // Starts from the full list or an empty one, then narrows it by type as above; each
        // prefab's type comes from ProjectileModifierInstanciator.GetProjectileModifierType.
        List<GameObject> projectileModifiersPrefabs = withModifiers ? _projectileModifiersPrefabs : new List<GameObject>();
        if (withModifiers)
        {
            if (excludeModfiers != null)
            {
                projectileModifiersPrefabs = _projectileModifiersPrefabs.Where(
                        p => !excludeModfiers.Contains(
                            ProjectileModifierInstanciator.GetProjectileModifierType(p)))
                    .ToList();
            }
        }
        else
        {

            if (includeModifiers != null)
            {
                projectileModifiersPrefabs = _projectileModifiersPrefabs.Where(
                    p => includeModifiers.Contains(
                        ProjectileModifierInstanciator.GetProjectileModifierType(p))).ToList();
            }
        }

        foreach (var projectileModifiersPrefab in projectileModifiersPrefabs)
        {
            ProjectileModifierInstanciator.InstanciateModifierOnProjectile(
                projectileModifiersPrefab,
                projectile);
        }
    }

    protected virtual float InternalGetPrecisionAngleRatio()
    {
        return 1;
    }

    /// <summary>
    /// Also true for negative counts, since UseAmmo has no lower bound.
    /// </summary>
    public bool NeedReload()
    {
        return _currentMunition <= 0;
    }

    public Rotationable GetRotationable()
    {
        if (_useParentRotationable)
        {
            return GetParent().GetComponent<Rotationable>();
        }

        return GetComponent<Rotationable>();
    }

    /// <summary>
    /// The missing count is taken before the refill so that modifiers learn how many rounds came
    /// back. For example, with a maximum of 10 and 3 left, the modifiers receive 7.
    /// </summary>
    public void RefillAllMunitions()
    {
        var missedBullets = GetMunitionMaxModifiedValue() - _currentMunition;
        RefillMunition(GetMunitionMaxModifiedValue());
        foreach (var rangeWeaponModifier in RangeWeaponModifiers)
        {
            rangeWeaponModifier.OnRefillAllAmmo(missedBullets);
        }
    }

    /// <summary>
    /// Clamps to the modified maximum. It always raises OnAmmoCountChanged and lifts the reload
    /// lock, even when count is 0.
    /// </summary>
    public void RefillMunition(int count)
    {
        _currentMunition += count;
        if (_currentMunition > GetMunitionMaxModifiedValue())
        {
            _currentMunition = GetMunitionMaxModifiedValue();
        }

        OnAmmoCountChanged?.Invoke(this, _currentMunition);
        EnableAttack(DisableAttackNeededReloadKey);
    }


    /// <summary>
    /// Finds colliders on the opposing team's layer within range of the shoot start position. It
    /// keeps those whose signed yaw difference from the current aim is within half the cone and
    /// orders them nearest first by flat distance.
    /// </summary>
    private IEnumerable<GameObject> GetPotentialAutoAimTargets(float aimAngle)
    {
        Rotationable rotationable = GetRotationable();

        Vector3 direction = rotationable.GetAngle().eulerAngles;
        int teamLayer = GetParent().GetComponent<HaveTeam>().Team.GetOtherTeamLayer();
        Collider[] result = Physics.OverlapSphere(GetShootStartPosition(),
            GetRangeModifiedValue(), (1 << teamLayer));
        aimAngle *= 0.5f;
        return result
            .Select(c => c.gameObject)
            .Where(g => Mathf.Abs(rotationable.GetYSignedDifferenceAngleTo(g.transform.position))
                        <= aimAngle)
            .OrderBy(g => transform.GetDistanceWithSameY(g.transform));
    }

    public void PlayShootSound(float volume = 1)
    {
        PlaySound(_instanciateBulletSound, volume);
    }

    public InstantiateProjectileInfo MiniBulletInstantiateProjectileInfo =>
        _miniBulletInstantiateProjectileInfo;

    /// <summary>
    /// Wraps the options in a fresh info with scale 1 and no SetWeaponArgs, and reports
    /// comeFromWeapon as false to RangeWeaponModifiers.
    /// </summary>
    public Projectile InstantiateProjectile(Vector3 position,
        Quaternion rotation,
        bool withProjectileModifiers = true,
        List<System.Type> excludedModifiersTypes = null,
        List<System.Type> includedModifiersType = null)
    {
        return InstantiateProjectile(position,
            rotation,
            false,
            new InstantiateProjectileInfo()
            {
                WithProjectileModifiers = withProjectileModifiers,
                ExcludedModifiersTypes = excludedModifiersTypes,
                IncludeModifiersTypes = includedModifiersType,
            });
    }

    /// <summary>
    /// Damage is MinibulletDamageModifier computed over 1, and range comes from GetMinibulletRange.
    /// Both are written into the shared mini info just before spawning.
    /// </summary>
    public Projectile InstantiateMiniProjectile(Vector3 position, Quaternion rotation)
    {
        const float ratioDamage = 1;
        _miniBulletInstantiateProjectileInfo.SetWeaponArgs.DamageOverride =
            MinibulletDamageModifier.Compute(ratioDamage, true);
        _miniBulletInstantiateProjectileInfo.SetWeaponArgs.RangeOverride =
            GetMinibulletRange();
        return InstantiateProjectile(position,
            rotation,
            false,
            _miniBulletInstantiateProjectileInfo);
    }

    public Projectile InstantiateMiniProjectile(Quaternion rotation)
    {
        return InstantiateMiniProjectile(transform.position, rotation);
    }

    /// <summary>
    /// Runs in this order: BeforeProjectileLaunched, then spawn under the level's bullet parent,
    /// then scale, SetWeapon and modifier attachment, then Launch, then OnProjectileLaunched and
    /// OnProjectileShooted. Modifiers are therefore attached before Launch runs.
    /// </summary>
    private Projectile InstantiateProjectile(Vector3 position,
        Quaternion rotation,
        bool comeFromWeapon,
        InstantiateProjectileInfo instantiateProjectileInfo = null)
    {
        Projectile projectile;
        foreach (RangeWeaponModifier rangeWeaponModifier in RangeWeaponModifiers)
        {
            rangeWeaponModifier.BeforeProjectileLaunched(comeFromWeapon);
        }

        if (instantiateProjectileInfo == null)
        {
            instantiateProjectileInfo = _defaultInstantiateProjectileInfo;
        }

        // Only the horizontal coordinates of the given position are kept; the height always comes
        // from the shoot start position.
        position = position.WithY(GetShootStartPosition().y);

        GameObject projectileGameObject = GameObjectFactory.Instantiate(_projectilePrefab,
            position,
            rotation,
            Globals.Instance.CurrentLevel.BulletsParent);
        projectileGameObject.gameObject.SetActive(true);
        projectile = projectileGameObject.GetComponent<Projectile>();
        projectile.transform.localScale *= instantiateProjectileInfo.Scale;
        projectile.SetWeapon(this, instantiateProjectileInfo.SetWeaponArgs);
        InitializeProjectile(projectile,
            instantiateProjectileInfo.WithProjectileModifiers,
            instantiateProjectileInfo.ExcludedModifiersTypes,
            instantiateProjectileInfo.IncludeModifiersTypes);

        projectile.Launch();

        foreach (RangeWeaponModifier rangeWeaponModifier in RangeWeaponModifiers)
        {
            rangeWeaponModifier.OnProjectileLaunched(projectile, comeFromWeapon);
        }

        OnProjectileShooted?.Invoke(this, projectile);
        return projectile;
    }

    /// <summary>
    /// Fires one salvo without touching ammo, sound, shake or cooldown. Each bullet takes the
    /// nearest remaining auto-aim target; once the targets run out, the rest follow the fan. The
    /// fan advances only for untargeted bullets. For example, 3 bullets, 45° and one target give
    /// the target shot, then -22.5 and 0.
    /// </summary>
    public void PublicInstantiateProjectilesSalve(Quaternion shootRotation)
    {
        Vector3 position = GetShootStartPosition();

        float aimAngle = GetAutoAimAngleModifiedValue();
        int bulletPerShot = GetBulletPerShotModifiedValue();

        List<GameObject> potentialAutoAimTargets = new List<GameObject>();
        if (aimAngle > 0)
        {
            potentialAutoAimTargets =
                GetPotentialAutoAimTargets(aimAngle).ToList();
        }


        float angle = BulletPerShotFullAngleModifier.Compute(_bulletPerShotFullAngle, true);
        bool isItOne = bulletPerShot == 1;
        // For example, 3 bullets over 45 give a 22.5 step starting at -22.5; a single bullet goes
        // straight along the aim.
        float incrementAngle = isItOne ? 0 : angle / (bulletPerShot - 1);
        float baseAngle = isItOne ? 0 : -angle / 2;

        float currentAngle = shootRotation.eulerAngles.y + baseAngle;
        for (int i = 0; i < bulletPerShot; i++)
        {
            Quaternion rotation;
            if (potentialAutoAimTargets.Any())
            {
                GameObject target = potentialAutoAimTargets.First();
                potentialAutoAimTargets.Remove(target);

                rotation = transform.GetYRotationTo(target.transform);
            }
            else
            {
                rotation = Quaternion.Euler(0, currentAngle, 0);
                currentAngle += incrementAngle;
            }

            // For example, an unprecision of 10 gives a random turn between -5 and +5 degrees
            // before the precision ratio applies.
            float unprecisionAngle = GetUnprecisionAngleModifiedValue();
            float randomUnprecisionAngle = Random.Range(-unprecisionAngle,
                unprecisionAngle) * 0.5f;
            randomUnprecisionAngle *= InternalGetPrecisionAngleRatio();
            rotation *= Quaternion.Euler(0, randomUnprecisionAngle, 0);


            InstantiateProjectile(
                position,
                rotation,
                true,
                instantiateProjectileInfo: null);
        }

        foreach (RangeWeaponModifier rangeWeaponModifier in RangeWeaponModifiers)
        {
            rangeWeaponModifier.OnSalveShoot();
        }
    }

    /// <summary>
    /// A full weapon shot: a salvo along the Rotationable's aim, plus sound and camera shake. It
    /// records the time for both cooldowns, spends one ammo per salvo whatever the bullet count,
    /// and counts the burst down.
    /// </summary>
    private void InstantiateProjectilesSalve()
    {
        Rotationable rotationable = GetRotationable();
        PublicInstantiateProjectilesSalve(rotationable.GetAngle());
        PlayShootSound();
        DoShootingCameraShake();
        _lastShootTime = Time.time;
        UseAmmo();
        _rafaleBulletToShoot--;
        OnInstanciatedProjectileSalve?.Invoke(this);
    }

    protected virtual float GetShakeCameraRatio()
    {
        return 1f;
    }

    /// <summary>
    /// The amplitude is the product of the subclass ratio, the shake modifier, the configured
    /// amplitude and the caller's ratio. The shake ID is unique per weapon instance, and 10% and
    /// 75% of the duration are passed as the further timing arguments.
    /// </summary>
    public void DoShootingCameraShake(float ratio = 1f)
    {
        var amplitude = GetShakeCameraRatio() * CameraShakeModifier.Compute(1f) *
                        _shakeInfo.Amplitude * ratio;
        if (_shakeInfo == null || _shakeInfo.Amplitude == 0f)
        {
            return;
        }

        string shakeId = $"RANGE_WEAPON_{this.GetInstanceID()}";

        Globals.Instance.CameraShaker?.Shake(
            amplitude, _shakeInfo.Duration, _shakeInfo.Duration * 0.1f, _shakeInfo.Duration * 0.75f,
            shakeId);
    }

    /// <summary>
    /// There is no lower bound here; Update's NeedReload check handles counts at or below zero.
    /// </summary>
    public void UseAmmo()
    {
        _currentMunition--;
        OnAmmoCountChanged?.Invoke(this, _currentMunition);
    }

    /// <summary>
    /// Fires the first salvo immediately and leaves the rest to Update. For example, a burst count
    /// of 3 fires once and leaves 2 queued.
    /// </summary>
    protected virtual void InstantiateProjectiles()
    {
        _rafaleBulletToShoot = _rafaleBulletCount;
        InstantiateProjectilesSalve();
    }

    /// <summary>
    /// Ignored while already reloading, while a shoot is in progress, or when the magazine is full.
    /// Starting a reload drops any queued burst salvos.
    /// </summary>
    public void StartReload()
    {
        if (IsReloading)
        {
            return;
        }

        if (ShootStarted)
        {
            return;
        }

        if (_currentMunition < GetMunitionMaxModifiedValue())
        {
            OnReloadStarted?.Invoke(this);
            IsReloading = true;
            _rafaleBulletToShoot = 0;
            PlaySound(_reloadStartsSound);
        }
    }

    /// <summary>
    /// Clears the reload state before raising the event and refilling, so listeners already see
    /// IsReloading as false.
    /// </summary>
    public void FinishReload()
    {
        IsReloading = false;
        OnReloadCompleted?.Invoke(this);
        RefillAllMunitions();
        if (this.EndSoundReloadEnabledModifiers.Compute(true))
        {
            PlaySound(_reloadEndsSound);
        }
    }

    /// <summary>
    /// Does not refill. It raises OnReloadCanceled even when no reload was running, because
    /// SetInactive calls it unconditionally.
    /// </summary>
    public void CancelReload()
    {
        IsReloading = false;
        OnReloadCanceled?.Invoke(this);
    }

    /// <summary>
    /// Only ever lowers the current ammo. For example, 8 rounds with the maximum dropping to 6
    /// leaves 6 and raises OnAmmoCountChanged; a raised maximum adds no rounds.
    /// </summary>
    private void OnMunitionMaxChanged(Modifiers.ModifierStack<float> stack,
        Modifiers.ModifierStack<float>.OnStackChangedEventArgs _)
    {
        int previousValue = _currentMunition;
        int newValue = GetMunitionMaxModifiedValue();
        _currentMunition = Mathf.Min(_currentMunition, newValue);
        if (previousValue != _currentMunition)
        {
            OnAmmoCountChanged?.Invoke(this, _currentMunition);
        }

        OnAmmoMaxChanged?.Invoke(this, newValue);
    }

    /// <summary>
    /// An entry with an empty or null UniqueName never replaces an existing one; it is simply
    /// appended.
    /// </summary>
    public void AddProjectileModifierInstanciator(
        ProjectileModifierInstanciator projectileModifierInstanciator,
        bool replaceIfSameUniqueName = true)
    {
        if (replaceIfSameUniqueName
            && !string.IsNullOrEmpty(projectileModifierInstanciator.UniqueName))
        {
            _projectileModifiersInstanciators.RemoveAll(p =>
                p.UniqueName == projectileModifierInstanciator.UniqueName);
        }

        _projectileModifiersInstanciators.Add(projectileModifierInstanciator);
    }

    /// <summary>
    /// Scales the offset component-wise by this weapon's lossy scale and rotates it by the chosen
    /// transform's rotation. When UseParentForShootPosition is set and the parent has a
    /// WeaponParent, that component provides the position instead.
    /// </summary>
    public Vector3 GetShootStartPosition()
    {
        UnityEngine.Transform parentTransform =
            transform;
        Vector3 lossyOffsetPosition = _offsetPosition;
        if (UseParentForShootPosition)
        {
            GameObject parent = GetParent();

            if (parent.TryGetComponent<WeaponParent>(out var weaponParent))
            {
                return weaponParent.GetShootStartPosition();
            }

            parentTransform = parent.transform;
        }

        return parentTransform.position + parentTransform.rotation *
            Vector3Utils.MultiplyVectors(lossyOffsetPosition, transform.lossyScale);
    }

    /// <summary>
    /// Draws the shoot start position in the editor, but only when it is computed from this
    /// weapon's own transform.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (UseParentForShootPosition)
        {
            return;
        }

        Gizmos.color = Color.red.CloneWithAlpha(0.5f);
        Vector3 shootStartPosition =
            GetShootStartPosition();
        Gizmos.DrawSphere(shootStartPosition, 0.01f);
        Gizmos.DrawSphere(shootStartPosition, 0.1f);
    }

    public float GetDamageModifiedValue()
    {
        return DamageModifier.Compute(_damage, true);
    }

    public float GetCurrentAttackSpeedModifiedValue()
    {
        return AttackSpeedModifier.Compute(_currentAttackSpeed, true);
    }

    public float GetAttackSpeedModifiedValue()
    {
        return AttackSpeedModifier.Compute(_attackSpeed, true);
    }

    public float GetUnprecisionAngleModifiedValue()
    {
        return UnprecisionAngleModifier.Compute(_unprecisionAngle, true);
    }

    /// <summary>
    /// Floored, so a modified value of 2.7 fires 2 bullets.
    /// </summary>
    public int GetBulletPerShotModifiedValue()
    {
        return Mathf.FloorToInt(BulletPerShotModifier.Compute(_bulletPerShoot, true));
    }

    /// <summary>
    /// Floored the same way; OnMunitionMaxChanged and the reload checks all use this value.
    /// </summary>
    public int GetMunitionMaxModifiedValue()
    {
        return Mathf.FloorToInt(MunitionMaxModifier.Compute(_munitionMax, true));
    }

    public float GetReloadTimeMaxModifiedValue()
    {
        return ReloadTimeMaxModifier.Compute(_reloadTimeMax, true);
    }

    public float GetRangeModifiedValue()
    {
        return RangeModifier.Compute(_range, true);
    }

    protected virtual float GetMinibulletRange()
    {
        return GetRangeModifiedValue();
    }

    public float GetSpeedModifiedValue()
    {
        return SpeedModifier.Compute(_speed, true);
    }

    public float GetShootAnimationSpeedMultiplierModifiedValue()
    {
        return _shootAnimationSpeedModifier.Compute(_shootAnimationSpeedMultiplier);
    }

    public float GetAutoAimAngleModifiedValue()
    {
        return AutoAimAngleModifier.Compute(_autoAimAngle);
    }

    public float GetAttackSpeedBaseValue()
    {
        return _attackSpeed;
    }

    public float GetShootAnimationSpeedMultiplierBaseValue()
    {
        return _shootAnimationSpeedMultiplier;
    }

    public float GetDamageBaseValue()
    {
        return _damage;
    }

    public float GetRangeBaseValue()
    {
        return _range;
    }

    public int GetBulletPerShootValue()
    {
        return _bulletPerShoot;
    }

    public float GetGoTroughModifiedValue()
    {
        return GoThroughModifier.Compute(_goTroughEnemies, true);
    }

    public float? GetWallKillDelay()
    {
        return _wallKillDelay;
    }

    protected virtual void OnAnimationKeyTime()
    {
    }

    /// <summary>
    /// The key name is ignored; the subclass hook receives no arguments.
    /// </summary>
    private void OnAttackTime(string keyName) => OnAnimationKeyTime();

    /// <summary>
    /// Adds a rotation-overwrite modifier of kind None, named "RangeWeaponRotation", to a
    /// PositionStaysAt on the animator's object. The end callback removes it by the same name.
    /// </summary>
    private void OnAttackAnimationStart()
    {
        _animationOnGoing = true;

        if (_animator.GetComponent<PositionStaysAt>() != null)
        {
            _animator.GetComponent<PositionStaysAt>().OverwriteRotationModifiers.Add<SetOverwriteKindModifier>(
                PositionStaysAt.OverwriteKind.None,
                "RangeWeaponRotation");
        }
    }

    /// <summary>
    /// Also clears _shootStarted, so a shot ends together with its animation even without a
    /// release.
    /// </summary>
    private void OnAttackAnimationEnd()
    {
        _animationOnGoing = false;
        if (_animator)
        {
            if (_animator.GetComponent<PositionStaysAt>() != null)
            {
                _animator.GetComponent<PositionStaysAt>().OverwriteRotationModifiers
                    .RemoveAll("RangeWeaponRotation");
            }
        }

        _shootStarted = false;
    }

    /// <summary>
    /// Refuses while a shoot or an attack animation is in progress, on top of the base checks.
    /// </summary>
    public override bool CanBeSetToInactive()
    {
        if (!base.CanBeSetToInactive())
        {
            return false;
        }

        if (_shootStarted)
        {
            return false;
        }

        if (_animationOnGoing)
        {
            return false;
        }


        return true;
    }

    public override void SetInactive()
    {
        base.SetInactive();
        CancelReload();
    }

    /// <summary>
    /// Once the handlers are unregistered, the end callback will not arrive. Running it here when
    /// the object leaves the hierarchy mid-animation clears the flags and the rotation override.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        if (!gameObject.activeInHierarchy && _animationOnGoing)
        {
            OnAttackAnimationEnd();
        }

        UnregisterToAnimationEvents();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        RegisterToAnimationEvents();
    }

    public void SetProjectilePrefab(GameObject prefab)
    {
        _projectilePrefab = prefab;
    }


    protected override void InternalStartAttackWhileDisabled()
    {
        base.InternalReleaseAttackWhileDisabled();
        // Remembers the start so that InternalEnableAttack can begin shooting once attacking is
        // enabled again.
        _wantToShootWhenEnableAgain = true;
    }

    protected override void InternalReleaseAttackWhileDisabled()
    {
        base.InternalReleaseAttackWhileDisabled();
        _wantToShootWhenEnableAgain = false;
    }

    /// <summary>
    /// Stores the shooting state only when KeepShootStartedStateWhenDisable is true, then always
    /// stops shooting. The out-of-ammo lock set in Update goes through this path.
    /// </summary>
    protected override void InternalDisableAttack()
    {
        base.InternalDisableAttack();
        if (KeepShootStartedStateWhenDisable)
        {
            _wantToShootWhenEnableAgain = _shootStarted;
        }
        else
        {
            _wantToShootWhenEnableAgain = false;
        }

        StopShooting();
    }

    /// <summary>
    /// Restarts shooting that was remembered at disable time or requested while disabled, clearing
    /// the request first.
    /// </summary>
    protected override void InternalEnableAttack()
    {
        base.InternalEnableAttack();
        if (_wantToShootWhenEnableAgain)
        {
            _wantToShootWhenEnableAgain = false;
            StartAttack();
        }
    }

    /// <summary>
    /// Clip time divided by the modified animation speed. For example, a 0.6 s clip at 1.5 takes
    /// 0.4 s. Returns 0 when there is no animator.
    /// </summary>
    public float GetAnimationDurationTime()
    {
        if (_animator == null)
        {
            return 0;
        }

        var durationTime = _animator.GetAnimationTime(_animationKey);
        var shootAnimationSpeedMultiplierModifiedValue = GetShootAnimationSpeedMultiplierModifiedValue();
        return durationTime / shootAnimationSpeedMultiplierModifiedValue;
    }

    /// <summary>
    /// Shots per second. Non-continuous shots are limited by the animation length, so a 0.4 s
    /// animation gives 2.5.
    /// </summary>
    public float GetRealAttackSpeed()
    {
        return ContinuousAnimation
            ? GetAttackSpeedModifiedValue()
            : 1 / GetAnimationDurationTime();
    }

    /// <summary>
    /// For example, with a maximum of 10, ammo of 8 or more counts as the first bullets and 2 or
    /// less as the last.
    /// </summary>
    public bool IsInFirstBulletsAmmo()
    {
        return CurrentMunition >= Mathf.Floor(GetMunitionMaxModifiedValue() * FirstBulletRatio);
    }

    public bool IsInLastBulletsAmmo()
    {
        return CurrentMunition <= Mathf.Ceil(GetMunitionMaxModifiedValue() * LastBulletRatio);
    }

    /// <summary>
    /// Spawns bulletCount projectiles, plain or mini, aimed at up to five nearest enemies. Each
    /// projectile picks one of those enemies at random and adds a ±20° spread. With no enemies, the
    /// projectiles fan evenly around a full circle from a random start. Hero-team weapons query
    /// attackable enemies within range plus 0.5; other teams use the enemy targets ordered by
    /// distance.
    /// </summary>
    public IEnumerable<Projectile> ShootProjectileToCloseEnemies(int bulletCount,
        bool miniProjectile = true,
        bool targetCloseEnemies = true,
        Vector3? sourcePosition = null)
    {
        if (bulletCount == 0)
        {
            return Array.Empty<Projectile>();
        }

        Vector3 projectileSpawnPosition;
        if (!sourcePosition.HasValue)
        {
            projectileSpawnPosition = this.GetShootStartPosition();
        }
        else
        {
            projectileSpawnPosition =
                sourcePosition.Value.WithY(this.GetShootStartPosition().y);
        }

        List<Projectile> projectiles = new List<Projectile>();

        int howMuchEnemies = Math.Min(bulletCount, 5);
        GameObject[] closestEnemies;
        Team team = GetParent().GetComponent<HaveTeam>().Team;

        if (!targetCloseEnemies)
        {
            closestEnemies = Array.Empty<GameObject>();
        }
        else if (team == Team.Hero)
        {
            closestEnemies = Globals.Instance.GetAttackableCloseEnemies(projectileSpawnPosition,
                    Vector3.zero,
                    this.GetRangeModifiedValue() + 0.5f,
                    new Globals.GetAttackableEnemiesOption()
                    {
                        OnlyAwake = false,
                        NoWall = true,
                        OrderBy = Globals.GetAttackableEnemiesOption.OrderByKind.Distance,
                        NoImune = true,
                        IsNotImuneTo = GetParent(),
                    })
                .Take(howMuchEnemies)
                .ToArray();
        }
        else
        {
            closestEnemies = Globals.Instance
                .GetEnemiesTargetsOrderByDistanceTo(projectileSpawnPosition)
                .Take(howMuchEnemies)
                .Select(t => t.gameObject)
                .ToArray();
        }

        if (!closestEnemies.Any())
        {
            float currentAngle = Random.Range(0f, 360f);
            // For example, 4 bullets land 90° apart.
            float incrementAngle = 360f / bulletCount;
            for (int i = 0; i < bulletCount; i++)
            {
                Quaternion rotation =
                    Quaternion.Euler(0, currentAngle, 0);
                Projectile projectile;
                if (miniProjectile)
                {
                    projectile = this.InstantiateMiniProjectile(projectileSpawnPosition, rotation);
                }
                else
                {
                    projectile =
                        this.InstantiateProjectile(projectileSpawnPosition, rotation, true,
                            excludedModifiersTypes: null);
                }

                projectiles.Add(projectile);
                currentAngle += incrementAngle;
            }
        }
        else
        {
            float[] angles = closestEnemies
                .Select(c =>
                {
                    var difference = transform.GetYRotationTo(c.transform);
                    return difference.eulerAngles.y;
                })
                .ToArray();
            for (int i = 0; i < bulletCount; i++)
            {
                float angle = angles.TakeOneRandom()
                              + Random.Range(-20f, 20f);
                Quaternion rotation =
                    Quaternion.Euler(0, angle, 0);
                Projectile projectile;
                if (miniProjectile)
                {
                    projectile = this.InstantiateMiniProjectile(projectileSpawnPosition, rotation);
                }
                else
                {
                    projectile = this.InstantiateProjectile(projectileSpawnPosition, rotation,
                        true, excludedModifiersTypes: null);
                }

                projectiles.Add(projectile);
            }
        }

        // One half-volume shot sound plays for the whole group.
        this.PlayShootSound(0.5f);
        return projectiles;
    }

    public virtual float GetAutoAimRange()
    {
        return GetRangeModifiedValue() + 1;
    }

    /// <summary>
    /// An amplitude of zero turns the camera shake off.
    /// </summary>
    [Serializable]
    private class ShakeInfo
    {
        public float Amplitude;
        public float Duration;
    }

    /// <summary>
    /// Spawn options. The include list is read only when WithProjectileModifiers is false, and the
    /// exclude list only when it is true.
    /// </summary>
    public class InstantiateProjectileInfo
    {
        public bool WithProjectileModifiers = true;
        public List<Type> IncludeModifiersTypes;
        public List<Type> ExcludedModifiersTypes;
        public float Scale = 1f;
        /// <summary>
        /// Left null by the default instance and by the public InstantiateProjectile overload.
        /// </summary>
        public Projectile.SetWeaponArgs SetWeaponArgs;
    }
}
