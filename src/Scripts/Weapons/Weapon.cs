/*
 * Base for weapons held by a parent object. Awake creates the two bool modifier stacks and binds
 * the serialized modifiers; Initialize ties the weapon to its parent, takes the animator,
 * animation event manager and stats container from it, then raises OnInitialized. StartAttack and
 * ReleaseAttack route to the normal or the while-disabled hooks depending on the keyed disable
 * stack. SetActive and SetInactive move the weapon under the parent's slot for its positioning
 * type when one exists.
 */
using Modifiers;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;
using static UnityEngine.GraphicsBuffer;

public abstract class Weapon : MonoBehaviour, IHaveColorInfoData, Stats.IGetableStatsContainer
{
    [SerializeField] private InactiveWeaponPositioningType _inactivePositioningType;
    [SerializeField] private ActiveWeaponPositioningType _activePositioningType;

    // Used by the current gun in the attack
    [SerializeField] protected AnimatorWrapper _animator = null;
    [SerializeField] protected AnimationStateEventManager _animationStateEventManager = null;

    [SerializeField] private string _name;
    [SerializeField] private string _displayName;

    [SerializeField] protected List<WeaponModifier> _weaponModifiers;

    [SerializeField, ReadOnlyField]
    protected GameObject _parent;
    [SerializeField, ReadOnlyField]
    protected WeaponParent _weaponParent;

    protected bool _initialized;

    public event Action OnInitialized;

    /// <summary>
    /// Both stacks are computed from a base of true; they are null until Awake runs.
    /// </summary>
    public ModifierStack<bool> IsActivableModifier;
    private ModifierStack<bool> _isAttackDisableModifier;

    public Stats.StatsContainer StatsContainer { get; private set; }

    public string Name => _name;
    public string DisplayName => !string.IsNullOrEmpty(_displayName) ? _displayName : _name;
    public bool Initialized => _initialized;
    public bool IsAttackEnabled => _isAttackDisableModifier.Compute(true);
    public bool IsActive { get; private set; }

    protected virtual void Awake()
    {
        IsActivableModifier = new ModifierStack<bool>();
        _isAttackDisableModifier = new ModifierStack<bool>();

        // Bound after the stacks exist, so a modifier's Initialize can already reach them.
        foreach (var weaponModifier in _weaponModifiers)
            weaponModifier.Initialize(this);
    }

    public virtual void CancelAttack()
    { }

    public abstract bool CanAttack();

    public GameObject GetParent()
    {
        // Lazy lookup for weapons not yet initialized: the nearest WeaponParent up the hierarchy
        // becomes the parent, and _parent stays null if there is none.
        if (_parent == null)
        {
            _weaponParent = GetComponentInParent<WeaponParent>();
            _parent = _weaponParent?.gameObject;
        }
        return _parent;
    }

    public virtual void Initialize(GameObject parent)
    {
        _parent = parent;
        _weaponParent = parent.GetComponent<WeaponParent>();

        // Values already set, from the inspector or InitializeWithOtherWeapon, are kept; only
        // missing ones come from the parent's IAnimatorDetainer.
        if (_animator == null)
            _animator = parent.GetComponent<IAnimatorDetainer>()?.GetAnimator();

        if (_animationStateEventManager == null)
            _animationStateEventManager = parent.GetComponent<IAnimatorDetainer>()?.GetAnimationStateEventManager();

        if (parent.TryGetComponent(out Stats.IGetableStatsContainer gsc))
            StatsContainer = gsc.StatsContainer;

        _initialized = true;
        OnInitialized?.Invoke();
    }
    public virtual void InitializeWithOtherWeapon(Weapon weapon)
    {
        // Copied before Initialize runs, so its null checks keep these instead of looking them up
        // on the parent.
        _animator = weapon._animator;
        _animationStateEventManager = weapon._animationStateEventManager;
        Initialize(weapon.GetParent());
    }

    private void SetTransformParent(Transform parent)
    {
        // Keeps world position while reparenting, then snaps to the slot's origin and orientation.
        transform.SetParent(parent, true);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    public virtual bool CanBeSetToInactive()
    {
        return true;
    }

    public virtual bool CanBeSetToActive()
    {
        return IsActivableModifier.Compute(true);
    }

    public virtual void SetInactive()
    {
        IsActive = false;
        // Without a WeaponParent or a slot for this type, only the flag changes and the transform
        // stays put.
        if (_weaponParent && _weaponParent.HaveInactiveParentFor(_inactivePositioningType))
            SetTransformParent(_weaponParent.GetInactiveParent(_inactivePositioningType));
    }

    public virtual void SetActive()
    {
        IsActive = true;
        if (_weaponParent && _weaponParent.HaveActiveParentFor(_activePositioningType))
            SetTransformParent(_weaponParent.GetActiveParent(_activePositioningType));
    }

    public virtual bool CanDisableAttack()
    {
        return true;
    }

    protected virtual void InternalDisableAttack()
    {}

    public void DisableAttack(string key)
    {
        if(!CanDisableAttack())
            throw new InvalidOperationException($"(" + name + ") can't disable shooting. Check CanDisableAttack first.");

        // The hook runs only if attacks were enabled before this key was added, so a key added
        // while already disabled does not call it again.
        bool oldEnabledStack = IsAttackEnabled;
        _isAttackDisableModifier.AddSet(false, key);

        if(oldEnabledStack)
            InternalDisableAttack();
    }

    protected virtual void InternalEnableAttack()
    {}

    public void EnableAttack(string key)
    {
        // Needs both a removal and an enabled result afterwards, so an unknown key calls nothing,
        // and neither does a removal that leaves attacks disabled.
        if (_isAttackDisableModifier.RemoveAll(key))
        {
            if (IsAttackEnabled)
                InternalEnableAttack();
        }
    }

    protected virtual void InternalStartAttackWhileDisabled()
    {}

    protected virtual void InternalStartAttack()
    {}

    public virtual void StartAttack()
    {
        // Only warns; the attack still goes through below.
        if (!_initialized)
            Debug.LogWarning($"Weapon " + name + " not initialized.");

        // While disabled, input goes to the separate hook so subclasses can react, and the normal
        // attack is skipped.
        if (!IsAttackEnabled)
        {
            InternalStartAttackWhileDisabled();
            return;
        }

        InternalStartAttack();
    }

    protected virtual void InternalReleaseAttackWhileDisabled()
    { }

    protected virtual void InternalReleaseAttack()
    { }

    public virtual void ReleaseAttack()
    {
        if (!IsAttackEnabled)
        {
            InternalReleaseAttackWhileDisabled();
            return;
        }

        InternalReleaseAttack();
    }

    public ColorInfoData GetColorInfoData()
    {
        // Returns null when no parent is set or the parent has no IHaveColorInfoData; the latter
        // also logs an error.
        if (!_parent)
            return null;

        if (_parent.TryGetComponent(out IHaveColorInfoData d))
            return d.GetColorInfoData();

        Debug.LogError($"Weapon parent: " + (_parent ? _parent.name : "'DONT_EXIST'") + " have not color info data.");
        return null;
    }

    protected virtual void OnDisable()
    {}

    protected virtual void OnEnable()
    {}

    public void InstanciateThenAddWeaponModifier(GameObject weaponModifierPrefab, bool replaceIfSameUniqueName = true)
    {
        GameObject go = GameObjectFactory.Instantiate(weaponModifierPrefab, transform.position, transform.rotation, transform);
        AddWeaponModifier(go.GetComponent<WeaponModifier>(), replaceIfSameUniqueName);
    }

    public void AddWeaponModifier(WeaponModifier weaponModifier, bool replaceIfSameUniqueName = true)
    {
        // With replacement on and a non-empty unique name, modifiers of that name are removed from
        // the list before the new one is initialized and added; an empty name never replaces.
        if (replaceIfSameUniqueName && !string.IsNullOrEmpty(weaponModifier.UniqueName))
            _weaponModifiers.RemoveAll(m => m.UniqueName == weaponModifier.UniqueName);

        weaponModifier.Initialize(this);
        _weaponModifiers.Add(weaponModifier);
    }
}
