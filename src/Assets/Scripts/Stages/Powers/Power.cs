/*
 * Base class for a usable power with limited charges, a cooldown refill and an optional active
 * duration. Awake fills the charges, and the max-count stack is watched so a lowered max clamps
 * current charges. Update first counts down an active lifetime, calling EndActive and then the
 * subclass ActiveUpdate. While charges are below max and nothing is active, it advances the
 * cooldown, adding one charge each period when auto refill is on. Apply spends a charge, starts
 * the active period or checks for destruction, then runs InternalApply and the attached
 * PowerModifier hooks. A power with no charges left and no auto refill destroys its own
 * GameObject.
 */
using Cinemachine.Utility;
using Modifiers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
public abstract class Power : MonoBehaviour, IHaveName, IHaveIcon
{
    [SerializeField] private float _cooldown = 10;
    [SerializeField] private float _maxLifetime;
    [SerializeField] private int _maxUsageCount = 1;
    /// <summary>
    /// A negative value means "start full": Awake replaces it with the modified max count.
    /// </summary>
    [SerializeField] private int _currentUsageCount = -1;
    [SerializeField] private bool _automaticUsageRefill;
    [SerializeField] private string _name;
    [SerializeField] private LocalizedString _localizedName;
    [SerializeField] private Sprite _iconImage;
    [SerializeField] private AudioClip _applySound;
    [SerializeField] protected List<PowerModifier> _powerModifiers;
    public ModifierStack<int> MaxUsageCountModifiers = new ModifierStack<int>();
    public ModifierStack<float> CooldownModifiers = new ModifierStack<float>();
    public float MaxLifeTime { get => _maxLifetime; }
    public string Name => _name; //==> IHaveName
    public LocalizedString LocalizedName => _localizedName; //==> IHaveName
    public Sprite Icon => _iconImage; //==> IHaveIcon
    public event EventHandler OnDestroy;
    public event EventHandler OnApplyCallAccepted;
    public event EventHandler OnApplyCallRefused;
    public event Action<Power, int> OnUsageCountChanged;//Event
    public event Action<Power> OnPowerStackRefusedBecauseFull;//Event
    public GameObject Parent => _parent;
    /// <summary>
    /// Cooldown progress in seconds; it is reset whenever a refill period completes.
    /// </summary>
    private float _time;
    /// <summary>
    /// Remaining active seconds; it is only meaningful while _isActive is set.
    /// </summary>
    private float _lifetime;
    private bool _isActive;
    protected GameObject _parent;
    public bool IsActive => _isActive;

    private void Awake()
    {
        if (_currentUsageCount < 0)
            _currentUsageCount = GetModifiedMaxUsageCount();
        _time = 0; _isActive = false; _lifetime = 0;
        MaxUsageCountModifiers.OnStackChanged += OnStackChanged;
    }

    private void OnStackChanged(ModifierStack<int> stack, ModifierStack<int>.OnStackChangedEventArgs args)
    {
        // Only a shrinking max matters: if the max drops from 3 to 1 with 3 charges held, the
        // count becomes 1 and listeners receive a delta of -2.
        if (GetModifiedMaxUsageCount() < _currentUsageCount)
        {
            int delta = GetModifiedMaxUsageCount() - _currentUsageCount;
            _currentUsageCount = GetModifiedMaxUsageCount();
            OnUsageCountChanged?.Invoke(this, delta);
        }
    }
    public virtual void SetParent(GameObject parent) { _parent = parent; }
    private void DestroyIfNeeded()
    {
        if (_currentUsageCount <= 0 && !_automaticUsageRefill)
        {
            // Destroy is deferred to the end of the frame, so the OnDestroy event below still
            // fires on a live object.
            Destroy(this.gameObject);
            OnDestroy?.Invoke(this, EventArgs.Empty);
        }
    }
    private void UpdateActiveLifetime()
    {
        if (!_isActive)
            return;
        _lifetime -= Time.deltaTime;
        // Once the lifetime hits zero, ActiveUpdate is skipped for that frame and EndActive runs
        // instead.
        if (_lifetime <= 0)
        {
            EndActive();
            return;
        }
        ActiveUpdate();
    }
    private void Update()
    {
        UpdateActiveLifetime();
        // The cooldown does not advance while the power is active or when charges are already at
        // the max.
        if (_currentUsageCount < GetModifiedMaxUsageCount() && !IsActive)
        {
            _time += Time.deltaTime;
            if (_time >= GetCooldownModifiedValue())
            {
                if (_automaticUsageRefill)
                    AddUsage(1);
                // The timer resets even without auto refill, so the cooldown keeps cycling without
                // adding charges.
                _time = 0;
            }
        }
    }
    protected virtual void EndActive()
    {
        Debug.Log(this.name + ": stop");
        _lifetime = 0;
        _isActive = false;
        foreach (var modifier in _powerModifiers)
            modifier.OnEndActive();
        // Ending the active period is where a power with no charges left gets destroyed.
        DestroyIfNeeded();
    }
    protected virtual void ActiveUpdate()
    {
    }
    public virtual bool CanBeApply()
    {
        return !_isActive && _currentUsageCount > 0;
    }
    public void Apply()
    {
        if (!CanBeApply())
        {
            Debug.Log(this.name + ": can't be apply");
            OnApplyCallRefused?.Invoke(this, EventArgs.Empty);
            return;
        }
        Debug.Log(this.name + ": apply");
        // The charge is spent before InternalApply runs, so subclasses see the already decremented
        // count.
        _currentUsageCount--;
        OnUsageCountChanged?.Invoke(this, -1);
        // Powers with a positive lifetime become active and end through EndActive. Instant powers
        // check for destruction right away, but because destruction is deferred, InternalApply
        // still runs this frame.
        if (_maxLifetime > 0)
        {
            _isActive = true;
            _lifetime = _maxLifetime;
        }
        else
            DestroyIfNeeded();
        OnApplyCallAccepted?.Invoke(this, EventArgs.Empty);
        Globals.Instance.CurrentLevel.UISoundPlayer.PlaySound(_applySound);
        InternalApply();
        // Modifier OnApply hooks run after the subclass effect has been applied.
        foreach (var modifier in _powerModifiers)
            modifier.OnApply();
    }
    protected abstract void InternalApply();
    public int GetUsageCount()
    {
        return _currentUsageCount;
    }
    public int GetModifiedMaxUsageCount()
    {
        return MaxUsageCountModifiers.Compute(_maxUsageCount, true);
    }
    public float GetCooldownModifiedValue()
    {
        return CooldownModifiers.Compute(_cooldown, true);
    }
    public float GetCooldownTimeLeft()
    {
        return GetCooldownModifiedValue() - _time;
    }
    public float GetCooldownRatio()
    {
        // A zero or negative cooldown reports a ratio of 0, which avoids dividing by zero.
        if (GetCooldownModifiedValue() <= 0)
            return 0;
        return _time / GetCooldownModifiedValue();
    }
    public void ReduceCurrentCooldown(float value)
    {
        // Adds to the cooldown progress, so the next refill arrives sooner.
        _time += value;
    }
    public int AddUsage(int amount)
    {
        _currentUsageCount += amount;
        int delta = amount;
        var max = GetModifiedMaxUsageCount();
        // Clamps at the max and reports only what was actually added. For example, with max 3, 2
        // held and amount 5, the count becomes 3 and the delta is 1. With 3 held and amount 1, the
        // delta is 0 and the full-stack event fires instead.
        if (_currentUsageCount >= max)
        {
            delta = amount - (_currentUsageCount - max);
            _currentUsageCount = max;
        }
        if (delta != 0)
        {
            OnUsageCountChanged?.Invoke(this, delta);
        }
        else if (amount > 0)
        {
            OnPowerStackRefusedBecauseFull?.Invoke(this);
        }
        return delta;
    }
    /// <summary>
    /// Routes through AddUsage or RemoveUsage, so clamping, events and destruction still apply.
    /// </summary>
    public void SetUsageCount(int amount)
    {
        if (amount > _currentUsageCount)
            AddUsage(amount - _currentUsageCount);
        else if (amount < _currentUsageCount)
            RemoveUsage(_currentUsageCount - amount);
    }
    public void RemoveUsage(int amount)
    {
        // The count is not clamped at zero, so removing more than is held leaves a negative count.
        _currentUsageCount -= amount;
        OnUsageCountChanged?.Invoke(this, -amount);
        if (_currentUsageCount <= 0)
            DestroyIfNeeded();
    }
    public bool AddModifierIfPossible(GameObject powerModifierPrefab)
    {
        // The check runs on the prefab's component, so nothing is instantiated when the modifier
        // does not fit this power.
        if (!powerModifierPrefab.GetComponent<PowerModifier>().CanBeAppliedOn(this))
            return false;
        var modifier = GameObjectFactory.Instantiate(powerModifierPrefab).GetComponent<PowerModifier>();
        // The modifier is parented to the power and then initialized, so its lifetime follows the
        // power's GameObject.
        modifier.transform.SetParent(this.transform);
        modifier.Initialize(this);
        _powerModifiers.Add(modifier);
        return true;
    }
    public void RemoveAllModifiers()
    {
        foreach (var item in _powerModifiers)
            GameObjectFactory.Destroy(item);

        _powerModifiers.Clear();
    }
}
