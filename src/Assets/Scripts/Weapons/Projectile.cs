/*
 * Drives a fired projectile from setup to death. SetWeapon copies damage, go-through, range, speed
 * and team from the parent weapon, with optional per-shot overrides. Update adds up the distance
 * travelled and asks the subclass to react through OnRangeExceeded once the range is passed.
 * Physics callbacks feed HandleCollision, which filters out unwanted contacts, applies damage
 * through ApplyCollisionWith and compares go-through values to decide between flying on and
 * calling Kill. Attached ProjectileModifier components are called before and after each hit, and
 * can add functions to the three damage callback lists. Kill runs once, detaches the trails, plays
 * the end effect and then calls the subclass's InternalKill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EPOOutline;
using Stats;
using Unity.Profiling;
using UnityEngine;

public abstract class Projectile : MonoBehaviour, IHaveColorInfoData, IHaveColor, IGetableStatsContainer
{
    /// <summary>
    /// Bit flags that choose which visuals SetColor recolors; they can be combined with |, and None
    /// leaves every visual untouched.
    /// </summary>
    [Flags]
    private enum ChangeColorFlag
    {
        None = 0,
        Trail = 1 << 0,
        Mesh = 1 << 1,
        Outlinable = 1 << 2,
    }

    [SerializeField]
    private TrailRenderer _trail;

    [SerializeField]
    private ParticleSystem _trailParticles;
    /// <summary>
    /// Created on first use by AddTrailParticles and stays null when nothing was added, which is
    /// why Kill checks it before looping.
    /// </summary>
    private List<ParticleSystem> _additionalTrailParticles;

    [SerializeField]
    private Outlinable _outlinable;
    /// <summary>
    /// By default SetColor recolors all three: the trail, the child meshes and the outline.
    /// </summary>
    [SerializeField]
    private ChangeColorFlag _changeColor =
        ChangeColorFlag.Trail
        | ChangeColorFlag.Mesh
        | ChangeColorFlag.Outlinable;

    [SerializeField]
    private GameObject _toInstanciateAtStartEffect;
    [SerializeField]
    private GameObject _toInstanciateOnCollisionEffect;
    [SerializeField]
    private GameObject _toInstanciateOnEndEffect;

    [SerializeField]
    private List<ProjectileModifier> _projectileModifiers = new();

    /// <summary>
    /// When false, touching a hard surface neither kills the projectile nor goes through the
    /// go-through check, so it keeps flying; BouncingBulletModifier clears this while it still has
    /// rebounds left.
    /// </summary>
    public bool DieOnHardSurface = true;
    protected RangeWeapon _parentWeapon;

    protected GameObject _parent;

    /// <summary>
    /// Unmodified base damage from the weapon; modifiers such as the consecutive-hit bonus scale
    /// from this rather than from _damage.
    /// </summary>
    protected float _baseDamage;
    /// <summary>
    /// Modified damage, possibly replaced by an override and then multiplied by DamageRatio;
    /// GetComputedDamage starts from this value on every hit.
    /// </summary>
    protected float _damage;
    /// <summary>
    /// Budget that decides whether the projectile can pierce; each hit subtracts the target's
    /// go-through value from it.
    /// </summary>
    protected float _goThroughValue;
    protected float _range;
    /// <summary>
    /// When true, passing the range kills only if the shooter is also farther away than the range,
    /// until the hard limit of twice the range.
    /// </summary>
    private bool _computeRangeWithParentPosition;
    protected float _speed;
    /// <summary>
    /// Nullable weapon values: a null _wallKillDelay means a hard surface kills at once instead of
    /// after a delay.
    /// </summary>
    protected float? _speedAcceleration;
    protected float? _wallKillDelay;

    public GameObject ToInstanciateAtStartEffect => _toInstanciateAtStartEffect;
    public GameObject ToInstanciateOnCollisionEffect => _toInstanciateOnCollisionEffect;
    public GameObject ToInstanciateOnEndEffect => _toInstanciateOnEndEffect;

    public bool IsDead { get; private set; }

    private Vector3 _lastPosition;
    /// <summary>
    /// Non-hard objects that were already hit are added here so a piercing projectile hits each of
    /// them once; the list allows duplicates, and removing an object removes one entry.
    /// </summary>
    private List<GameObject> _dontCollideWith = new();
    /// <summary>
    /// Sums each frame's displacement, so a curved or bounced path counts its full length rather
    /// than the straight-line distance from the spawn point.
    /// </summary>
    private float _distanceDone;
    protected GameObject _lastCollider;

    private Explosable _explosable;
    private ColorInfoData _colorInfoData;

    [NonSerialized]
    public Team? Team;

    /// <summary>
    /// Receives the projectile, the damaged Health, whether this hit took it from alive to dead,
    /// and the value returned by RemoveLife.
    /// </summary>
    public Action<Projectile, Health, bool, float> OnDealDamage;

    /// <summary>
    /// Returns the parent weapon's container, or null when no weapon was set.
    /// </summary>
    public StatsContainer StatsContainer
    {
        get
        {
            if (_parentWeapon)
            {
                return _parentWeapon.StatsContainer;
            }

            return null;
        }
    }

    /// <summary>
    /// Seeds _lastPosition so the first Update measures from the spawn point, and passes the object
    /// to GameObjectFactory.Destroy with 60. It also initializes the modifiers listed on the
    /// prefab; modifiers added later go through AddMofifier instead.
    /// </summary>
    protected virtual void Awake()
    {
        _lastPosition = transform.position;
        _distanceDone = 0;
        GameObjectFactory.Destroy(gameObject, 60);
        foreach (ProjectileModifier projectileModifier in _projectileModifiers)
        {
            projectileModifier.Initialize(this);
        }
    }

    protected virtual void Start() { }

    protected virtual void OnDestroy()
    {
    }

    /// <summary>
    /// Uses the first contact's point and normal as the hit position and surface direction for the
    /// whole collision.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        var firstContactPoint = collision.contacts.First();
        HandleCollision(collision.collider, firstContactPoint.point, firstContactPoint.normal);
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.LogWarning("TODO: Compute contact point and normal");
        HandleCollision(other, transform.position, Vector3.right);
    }

    /// <summary>
    /// Profiler marker that times Kill in the Unity profiler.
    /// </summary>
    private static readonly ProfilerMarker _profileKill = new ProfilerMarker(nameof(Projectile) + "." + nameof(Kill));
    /// <summary>
    /// Safe to call more than once because of the IsDead guard. For example, a delayed wall kill
    /// that fires after a later hit has already killed the projectile does nothing.
    /// </summary>
    protected void Kill()
    {
        if (IsDead)
        {
            return;
        }

        using var k = _profileKill.Auto();

        IsDead = true;

        // The explosion runs before anything is detached, while the projectile is still at its
        // final position.
        if (_explosable)
        {
            _explosable.Explode();
        }

        // The trail is moved under the level's BulletsParent so it outlives the projectile.
        // Autodestruct is forced on so the detached trail removes itself once it stops and fades,
        // rather than staying in the level.
        if (_trail)
        {
            if (!_trail.autodestruct)
            {
                Debug.LogError($"Autodestruct not checked on {_trail.gameObject.GetFullPath()}.");
                _trail.autodestruct = true;
            }

            _trail.transform.SetParent(Globals.Instance.CurrentLevel.BulletsParent);
        }

        // The trail particles are stopped rather than cleared, so particles already emitted finish
        // their life after being detached.
        if (_trailParticles)
        {
            _trailParticles.transform.SetParent(Globals.Instance.CurrentLevel.BulletsParent);
            _trailParticles.Stop();
        }

        if (_additionalTrailParticles != null)
        {
            foreach (ParticleSystem trailParticles in _additionalTrailParticles)
            {
                trailParticles.transform.SetParent(Globals.Instance.CurrentLevel.BulletsParent);
                trailParticles.Stop();
                // Only a Destroy stop action removes the detached system by itself, so any other
                // setting gets a warning.
                if (trailParticles.main.stopAction != ParticleSystemStopAction.Destroy)
                {
                    Debug.LogWarning(trailParticles.gameObject.GetFullPath() + " - Stop action is not destroy => particles will stay forever.");
                }
            }
        }

        // Children marked with KeepIfProjectileDie are told about the kill so they can handle
        // their own teardown.
        foreach (KeepIfProjectileDie keep in GetComponentsInChildren<KeepIfProjectileDie>())
        {
            keep.OnKill();
        }

        // The end effect is rotated 180 degrees around Y so it faces back along the flight
        // direction.
        if (_toInstanciateOnEndEffect)
        {
            Globals.Instance.ReusableProjectileEffect.PlayEffect(_toInstanciateOnEndEffect, transform.position, transform.rotation * Quaternion.Euler(0f, 180f, 0f));
        }
        // Subclass teardown runs last, after all shared cleanup is done.
        InternalKill();
    }

    /// <summary>
    /// Returns -1 when the target has a ProjectileGoThroughProperty with ShouldGoThrough false,
    /// which always stops the projectile. Otherwise it returns the configured GoThroughValue, or 1
    /// for any object without the component.
    /// </summary>
    private float GetGoTroughValue(GameObject other)
    {
        if (other.TryGetComponent(out ProjectileGoThroughProperty goThrough))
        {
            if (!goThrough.ShouldGoThrough)
            {
                return -1f;
            }

            return goThrough.GoThroughValue;
        }

        return 1;
    }

    /// <summary>
    /// A hard surface is anything on the Default, Wall or StaticObstacle layer, or anything tagged
    /// GroundWall. The method is static so modifiers can make the same test.
    /// </summary>
    public static bool IsHardSurface(GameObject gameObject)
    {
        bool isGroundLayer = gameObject.layer == Globals.DefaultLayer;
        bool isGroundTag = gameObject.tag == "GroundWall";
        bool isWallLayer = gameObject.layer == Globals.WallLayer;
        bool isStaticObstacleLayer = gameObject.layer == Globals.StaticObstacleLayer;
        return isGroundTag || isWallLayer || isGroundLayer || isStaticObstacleLayer;
    }

    /// <summary>
    /// Shared hit path for collisions and triggers. Hits on a dead projectile are ignored, so a
    /// projectile that is already dying cannot deal further damage.
    /// </summary>
    protected void HandleCollision(Collider collider, Vector3 contactPoint, Vector3 normal)
    {
        if (IsDead)
        {
            return;
        }

        // A collider with ProjectileExternLogic takes over the hit completely: its callback runs,
        // and no damage, kill, modifier hook or IgnoreCollision call happens.
        if (collider.TryGetComponent(out ProjectileExternLogic externLogic))
        {
            externLogic.OnCollision.Invoke(this);
            return;
        }

        // Physics between the two colliders is switched off before the shooter and ignore-list
        // checks, so even skipped objects stop blocking the projectile.
        if (TryGetComponent(out Collider myCollider))
        {
            Physics.IgnoreCollision(myCollider, collider);
        }

        if (collider.gameObject == _parent || _dontCollideWith.Contains(collider.gameObject))
        {
            return;
        }

        // Targets whose Health is already dead are passed through without damage and without
        // changing the go-through budget.
        if (collider.gameObject.TryGetComponent(out Health otherHealth))
        {
            if (otherHealth.IsDead)
            {
                return;
            }
        }

        if (collider.gameObject.GetComponent<Projectile>())
        {
            Debug.LogWarning("Projectile with projectile collisions should be ignored. (" + gameObject.name + " <> " + collider.name);
            return;
        }

        // Only non-hard objects go on the ignore list; hard surfaces stay hittable so a bouncing
        // projectile can hit the same wall again.
        bool hardSurface = IsHardSurface(collider.gameObject);
        if (!hardSurface)
        {
            AddDontCollideWith(collider.gameObject);
        }

        float damageApplied = ApplyCollisionWith(collider.gameObject, contactPoint, normal);
        if (collider.gameObject.TryGetComponent(out ProjectileImpactHandler impactHandler))
        {
            // A contact point of exactly Vector3.zero is passed as null, so the impact handler can
            // tell that no real point is known.
            impactHandler.OnImpact(gameObject, damageApplied, contactPoint == Vector3.zero ? null : contactPoint, normal);
        }

        // Worked example with a budget of 2 against enemies worth 1 each. First hit: 2 >= 1, so it
        // goes through and the budget drops to 1. Second hit: 1 >= 1, so it goes through and the
        // budget drops to 0. Third hit: the budget is 0 or less while the target is above 0, so it
        // stops. A target worth 0 never stops the projectile.
        float otherGoThroughValue = GetGoTroughValue(collider.gameObject);
        bool shouldGoThrough;
        if (_goThroughValue <= 0 && otherGoThroughValue > 0)
        {
            shouldGoThrough = false;
        }
        else if (otherGoThroughValue < 0)
        {
            shouldGoThrough = false;
        }
        else if (_goThroughValue < otherGoThroughValue)
        {
            shouldGoThrough = false;
        }
        else
        {
            shouldGoThrough = true;
        }

        // The budget is reduced even when the projectile stops, and _lastCollider is set for
        // subclasses to use.
        _goThroughValue -= otherGoThroughValue;
        _lastCollider = collider.gameObject;
        // For hard surfaces, shouldGoThrough is never consulted; only DieOnHardSurface and the
        // optional delay decide what happens.
        if (hardSurface)
        {
            if (DieOnHardSurface)
            {
                if (_wallKillDelay != null)
                {
                    // The delayed Kill still goes through Kill's IsDead guard, so an earlier death
                    // makes it do nothing.
                    CoroutineUtils.StartCoroutineDoAfterXSec(this, _wallKillDelay.Value, Kill);
                }
                else
                {
                    Kill();
                }
            }
        }
        else
        {
            if (!shouldGoThrough)
            {
                Kill();
            }
        }

        // Runs after the kill decision, even when Kill was just called, so a modifier that
        // re-enables DieOnHardSurface only affects the next hit.
        foreach (ProjectileModifier projectileModifier in _projectileModifiers)
        {
            projectileModifier.AfterHandleCollisions();
        }
    }

    public float GetBaseDamage()
    {
        return _baseDamage;
    }

    public float GetDamage()
    {
        return _damage;
    }

    /// <summary>
    /// Three stages that GetComputedDamage runs in order. Each callback receives the target and the
    /// running damage and returns the new damage. ConsecutiveBulletDealsMoreDamageModifier adds to
    /// the first stage and ExecuteModifier to the last.
    /// </summary>
    public List<Func<GameObject, float, float>> BeforeComputeDamageMutlipliersCallbacks = new();
    public List<Func<GameObject, float, float>> ComputeDamageMutlipliersCallbacks = new();
    public List<Func<GameObject, float, float>> AfterComputeDamageMutlipliersCallbacks = new();

    /// <summary>
    /// Example: with _damage 10, a Before callback that adds 2 gives 12, and callbacks in the other
    /// stages that return their input leave 12.
    /// </summary>
    private float GetComputedDamage(GameObject otherGO)
    {
        float damage = _damage;
        foreach (Func<GameObject, float, float> callback in BeforeComputeDamageMutlipliersCallbacks)
        {
            damage = callback(otherGO, damage);
        }

        foreach (Func<GameObject, float, float> callback in ComputeDamageMutlipliersCallbacks)
        {
            damage = callback(otherGO, damage);
        }

        foreach (Func<GameObject, float, float> callback in AfterComputeDamageMutlipliersCallbacks)
        {
            damage = callback(otherGO, damage);
        }

        return damage;
    }

    /// <summary>
    /// Profiler marker that times ApplyCollisionWith.
    /// </summary>
    private static readonly ProfilerMarker _profileApplyCollisionWith = new ProfilerMarker(nameof(Projectile) + "." + nameof(ApplyCollisionWith));
    /// <summary>
    /// Returns the damage that Health reported, or 0 for objects without Health. That value reaches
    /// the impact handler and the modifiers.
    /// </summary>
    private float ApplyCollisionWith(GameObject otherGO, Vector3 contactPoint, Vector3 normal)
    {
        using var p = _profileApplyCollisionWith.Auto();

        foreach (ProjectileModifier projectileModifier in _projectileModifiers)
        {
            projectileModifier.BeforeApplyCollisionWith(otherGO, contactPoint, normal);
        }

        float damageToDisplay = 0;
        bool lethalBullet = false;
        // Damage is computed separately for each target because the callbacks look at the object
        // being hit.
        float baseDamage = GetComputedDamage(otherGO);
        if (otherGO.TryGetComponent(out Health health))
        {
            bool before = health.IsDead;
            damageToDisplay = health.RemoveLife(this, baseDamage);
            // A hit counts as lethal only when it takes the target from alive to dead.
            lethalBullet = !before && health.IsDead;
            OnDealDamage?.Invoke(this, health, lethalBullet, damageToDisplay);
            if (_explosable)
            {
                // The directly hit object is added to the explosion's ignore list.
                _explosable.AddToIgnore(health.gameObject);
            }
        }

        // Only rigidbodies that are not an Enemy, Boss or Hero are pushed. The impulse points from
        // the projectile toward the target with a size of damage × 5; for example, 10 damage gives
        // an impulse of 50.
        if (otherGO.GetComponent<Enemy>() == null
            && otherGO.GetComponent<Boss>() == null
            && otherGO.GetComponent<Hero>() == null
            && otherGO.TryGetComponent(out Rigidbody rb))
        {
            rb.AddForceAtPosition(transform.GetVectorToOther(otherGO.transform).normalized * baseDamage * 5f, contactPoint, ForceMode.Impulse);
        }

        if (_toInstanciateOnCollisionEffect)
        {
            // The collision effect is flipped 180 degrees around Y, the same way as the end
            // effect.
            Globals.Instance.ReusableProjectileEffect.PlayEffect(_toInstanciateOnCollisionEffect, transform.position, transform.rotation * Quaternion.Euler(0f, 180f, 0f));
        }

        foreach (ProjectileModifier projectileModifier in _projectileModifiers)
        {
            projectileModifier.ApplyCollisionWith(otherGO, damageToDisplay, lethalBullet);
        }


        return damageToDisplay;
    }
    /// <summary>
    /// When the weapon or its parent is missing, the method returns after the warning, and every
    /// stat keeps its field default (0 or null).
    /// </summary>
    public virtual void SetWeapon(RangeWeapon parentWeapon, SetWeaponArgs setWeaponArgs = null)
    {
        _parentWeapon = parentWeapon;
        if (!_parentWeapon)
        {
            Debug.LogWarning("Projectile don't have parent weapon");
            return;
        }

        _parent = parentWeapon.GetParent();
        if (!_parent)
        {
            Debug.LogWarning("Projectile don't have parent.");
            return;
        }

        // The weapon's values are copied once here, so later changes to the weapon do not affect
        // projectiles already in flight.
        _baseDamage = parentWeapon.GetDamageBaseValue();
        _damage = parentWeapon.GetDamageModifiedValue();
        _goThroughValue = parentWeapon.GetGoTroughModifiedValue();
        _range = parentWeapon.GetRangeModifiedValue();
        _computeRangeWithParentPosition = parentWeapon.ComputeRangeWithParentPosition;
        _speed = parentWeapon.GetSpeedModifiedValue();
        _speedAcceleration = parentWeapon.SpeedAcceleration;
        _wallKillDelay = parentWeapon.GetWallKillDelay();

        HaveTeam parentTeam = _parent.GetComponent<HaveTeam>();
        if (parentTeam)
        {
            // The projectile takes its layer and team from the shooter's HaveTeam, which drives
            // which layers it can collide with.
            gameObject.layer = parentTeam.Team.GetProjectileLayer();
            HaveTeam haveTeam = gameObject.AddComponent<HaveTeam>();
            haveTeam.CopyFrom(parentTeam);
            Team = haveTeam.Team;
        }

        ColorInfoData info = _parentWeapon.GetColorInfoData();
        if (info != null)
        {
            SetColor(info);
        }

        // The explosable is configured here and again after the overrides, so the explosion ends
        // up with the final _damage.
        SetExplosable(GetComponent<Explosable>());

        if (setWeaponArgs != null)
        {
            if (setWeaponArgs.DamageOverride.HasValue)
            {
                _damage = setWeaponArgs.DamageOverride.Value;
            }

            if (setWeaponArgs.GoThroughOverride.HasValue)
            {
                _goThroughValue = setWeaponArgs.GoThroughOverride.Value;
            }

            if (setWeaponArgs.RangeOverride.HasValue)
            {
                _range = setWeaponArgs.RangeOverride.Value;
            }

            if (setWeaponArgs.SpeedOverride.HasValue)
            {
                _speed = setWeaponArgs.SpeedOverride.Value;
            }

            if (setWeaponArgs.SpeedAccelerationOverride.HasValue)
            {
                _speedAcceleration = setWeaponArgs.SpeedAccelerationOverride.Value;
            }

            // DamageRatio is applied after any override; for example, an override of 20 with a
            // ratio of 0.5 gives 10.
            _damage *= setWeaponArgs.DamageRatio;
            SetExplosable(_explosable);

            // Turning off an effect flag clears the prefab field, so Launch, ApplyCollisionWith
            // and Kill skip that effect.
            if (!setWeaponArgs.OnStartEffect)
            {
                _toInstanciateAtStartEffect = null;
            }

            if (!setWeaponArgs.OnCollisionEffect)
            {
                _toInstanciateOnCollisionEffect = null;
            }

            if (!setWeaponArgs.OnEndEffect)
            {
                _toInstanciateOnEndEffect = null;
            }

            // The explosable component is destroyed and the field is cleared, so Kill and
            // ApplyCollisionWith no longer reference it.
            if (setWeaponArgs.RemoveExplode)
            {
                GameObjectFactory.Destroy(_explosable);
                _explosable = null;
            }
        }
    }

    /// <summary>
    /// Does nothing to the component unless both it and a parent weapon exist. The explosion keeps
    /// its own radius and receives _damage and half of it as its next argument. Its color is the
    /// main color, or white before any color is set, and its camera-shake key is unique to each
    /// weapon name.
    /// </summary>
    public void SetExplosable(Explosable explosable)
    {
        _explosable = explosable;
        if (_explosable && _parentWeapon)
        {
            _explosable.Initialize(_explosable.Radius, _damage, _damage * 0.5f, _colorInfoData?.MainColor ?? Color.white);
            _explosable.ShakeCameraKey = "Weapon_Projectile_Explosable_" + _parentWeapon.name;
            _explosable.StatsContainer = _parentWeapon.StatsContainer;
        }
    }

    /// <summary>
    /// Plays the start effect at the current position and rotation, without the 180-degree flip
    /// used by the other effects.
    /// </summary>
    internal void Launch()
    {
        if (_toInstanciateAtStartEffect)
        {
            Globals.Instance.ReusableProjectileEffect.PlayEffect(_toInstanciateAtStartEffect, transform.position, transform.rotation);
        }
    }

    public float GetDistanceDone()
    {
        return _distanceDone;
    }

    /// <summary>
    /// Becomes negative once the projectile has travelled past its range.
    /// </summary>
    public float GetDistanceLeftToDo()
    {
        return _range - GetDistanceDone();
    }

    /// <summary>
    /// With a range of 10: at 12 travelled and the parent-position option on, the projectile keeps
    /// flying while the shooter is within 10. At 20, twice the range, OnRangeExceeded is called no
    /// matter what. It keeps being called on every frame while the condition holds, until the
    /// projectile is dead.
    /// </summary>
    protected virtual void Update()
    {
        if (IsDead)
        {
            return;
        }

        _distanceDone += (transform.position - _lastPosition).magnitude;
        _lastPosition = transform.position;

        float distanceDone = GetDistanceDone();
        if (_distanceDone >= _range * 2f)
        {
            OnRangeExceeded();
        }
        else if (distanceDone > _range)
        {
            if (_parent && _computeRangeWithParentPosition)
            {
                if ((_parent.transform.position - transform.position).magnitude > _range)
                {
                    OnRangeExceeded();
                }
            }
            else
            {
                OnRangeExceeded();
            }
        }
    }

    /// <summary>
    /// Modifiers added at runtime are initialized at once, because Awake only initialized the
    /// modifiers listed on the prefab.
    /// </summary>
    internal void AddMofifier(ProjectileModifier projectileModifier)
    {
        _projectileModifiers.Add(projectileModifier);
        projectileModifier.Initialize(this);
    }

    protected abstract void InternalKill();

    protected abstract void OnRangeExceeded();

    public GameObject GetParent()
    {
        return _parent;
    }

    public RangeWeapon GetParentWeapon()
    {
        return _parentWeapon;
    }

    /// <summary>
    /// Stores the color before recoloring so that later calls such as SetExplosable and GetColor
    /// see it. Every child MeshRenderer gets the lightened shared material, and the trail fades
    /// from the main color to the same color at 0.15 alpha.
    /// </summary>
    public void SetColor(ColorInfoData colorInfo)
    {
        _colorInfoData = colorInfo;
        if (_changeColor.HasFlag(ChangeColorFlag.Mesh))
        {
            MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer meshRenderer in renderers)
            {
                meshRenderer.sharedMaterial = colorInfo.LightenMaterial;
            }
        }

        if (_trail && _changeColor.HasFlag(ChangeColorFlag.Trail))
        {
            _trail.startColor = colorInfo.MainColor;
            _trail.endColor = colorInfo.MainColor.CloneWithAlpha(0.15f);
        }

        if (_outlinable && _changeColor.HasFlag(ChangeColorFlag.Outlinable))
        {
            _outlinable.OutlineParameters.Color = _colorInfoData.MainColor;
        }
    }

    public Color GetColor()
    {
        return _colorInfoData.MainColor;
    }

    public ColorInfoData GetColorInfoData()
    {
        return _colorInfoData;
    }

    public void AddDontCollideWith(GameObject dontCollideWithMe)
    {
        _dontCollideWith.Add(dontCollideWithMe);
    }

    public void RemoveDontCollideWith(GameObject collideWithMe)
    {
        _dontCollideWith.Remove(collideWithMe);
    }

    public void SetToInstanciateAtStartEffect(GameObject prefab)
    {
        _toInstanciateAtStartEffect = prefab;
    }

    public void SetToInstanciateOnCollisionEffect(GameObject prefab)
    {
        _toInstanciateOnCollisionEffect = prefab;
    }

    /// <summary>
    /// BouncingBulletModifier calls this on each rebound, so every bounce starts with the full
    /// range again.
    /// </summary>
    public void ResetDistanceDone()
    {
        _distanceDone = 0;
    }

    public void SetComputeRangeWithParentPosition(bool value)
    {
        _computeRangeWithParentPosition = value;
    }

    /// <summary>
    /// Per-shot adjustments for SetWeapon: each override is used only when it HasValue, and the
    /// default ratio and flags leave the weapon's values and effects unchanged.
    /// </summary>
    [Serializable]
    public class SetWeaponArgs
    {
        public float DamageRatio = 1f;
        public bool OnStartEffect = true;
        public bool OnCollisionEffect = true;
        public bool OnEndEffect = true;
        public bool RemoveExplode;
        public SN<float> DamageOverride;
        public SN<float> GoThroughOverride;
        public SN<float> RangeOverride;
        public SN<float> SpeedOverride;
        public SN<float> SpeedAccelerationOverride;

        public SetWeaponArgs Clone()
        {
            return new SetWeaponArgs()
            {
                DamageRatio = DamageRatio,
                OnStartEffect = OnStartEffect,
                OnCollisionEffect = OnCollisionEffect,
                OnEndEffect = OnEndEffect,
                RemoveExplode = RemoveExplode,
                DamageOverride = DamageOverride,
                GoThroughOverride = GoThroughOverride,
                RangeOverride = RangeOverride,
                SpeedOverride = SpeedOverride,
                SpeedAccelerationOverride = SpeedAccelerationOverride,
            };
        }
    }

    /// <summary>
    /// Extra particle systems registered here are detached and stopped by Kill alongside the main
    /// trail particles.
    /// </summary>
    public void AddTrailParticles(IEnumerable<ParticleSystem> trailParticles)
    {
        _additionalTrailParticles ??= new List<ParticleSystem>();
        _additionalTrailParticles.AddRange(trailParticles);
    }

    public void AddTrailParticles(ParticleSystem trailParticles)
    {
        _additionalTrailParticles ??= new List<ParticleSystem>();
        _additionalTrailParticles.Add(trailParticles);
    }
}
