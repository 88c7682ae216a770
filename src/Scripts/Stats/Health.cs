/*
 * Tracks an entity's life between a floor and a computed maximum. RemoveLife runs damage through
 * dead, inactive, immunity and ignore checks, then applies resistance and clamps the result. If
 * health reaches 0 it calls SetDead. AddLife heals up to the maximum and can revive a dead entity.
 * Modifier stacks built in Awake adjust the maximum, the resistance and the immunity. Per-instance
 * events and static events fired for every instance report each change. Other components read
 * CurrentHealth inside these events, for example to react to death.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Modifiers;
using Stats;
using UnityEngine;

[Icon("Assets/Editor/Icons/health.png")]
public class Health : MonoBehaviour
{
    public class TakeDamageEventArgs 
    {
        public Component Source;
        public float Amount;
    }
    public struct AddLifeEventArgs
    {
        public string Key;
        public float WantedAmount;
        public float RealAmount;

        public AddLifeEventArgs(float wantedAmount, float realAmount, string key)
        {
            this.Key = key;
            this.WantedAmount = wantedAmount;
            this.RealAmount = realAmount;
        }
    }

    public enum HealthInitBalanceType
    {
        None,
        Enemy,
        Boss,
        Shield,
        EnemyAndLevel,
    }

    /// <summary>
    /// Floor for RemoveLife. Only when this floor is 0 or lower can damage drive health down to a
    /// death.
    /// </summary>
    [SerializeField] private float _minHealth = 0f;
    [SerializeField] private float _maxHealth = 1f;
    //This dynamic value updates in real time, intended to be displayed during a battle to the player.
    //No reason to seraizlie it except for debug.
    [SerializeField, ReadOnlyField] private float _currentHealth = 0;
    [SerializeField, TooltipAttribute("If true: destroy gameobject on death.")] private bool _automaticDeath = true;
    [SerializeField, ReadOnlyField] private bool _isDead = false;
    [SerializeField] private HealthInitBalanceType _heathInitBalanceType = HealthInitBalanceType.None;
    [SerializeField] private bool _ignoreForStatsAndHighlights = false;
    /// <summary>
    /// A fraction of incoming damage that is removed. ResistanceModifiers adjusts it and RemoveLife
    /// clamps it to 0..1.
    /// </summary>
    [SerializeField, Tooltip("If 0.5f take 50% damage, if 1f take no damage"), Range(0f, 1f)]
    private float _damageResistance = 0f;
    [SerializeField] private bool _isImune = false;
    [SerializeField, Tooltip("Usefull if you want the entity to not take damage in an not visible way. At spawn for example. (won't display 'imune' pop text")]
    private bool _isIgnore = false;
    private StatsContainer _statsContainer = null;
    public ModifierStack<float> MaxHealthModifiers;
    public ModifierStack<float> ResistanceModifiers;
    /// <summary>
    /// Each predicate gets the damage source's GameObject. Any that returns true blocks damage from
    /// that source.
    /// </summary>
    List<Func<GameObject, bool>> _isImuneToCallbacks = new List<Func<GameObject, bool>>();
    List<Func<GameObject, bool>> _isIgnoredCallbacks = new List<Func<GameObject, bool>>();
    public bool AutomaticDeath => _automaticDeath;

    public HealthInitBalanceType GetHealthInitBalanceType()
    {
        return _heathInitBalanceType;
    }

    public bool IgnoreForStatsAndHighlights => _ignoreForStatsAndHighlights;

    public float MaxHealth => GetComputedMaxHealth();

    public float CurrentHealth => _currentHealth;


    #region Callbacks
    /// <summary>
    /// Raised instead of applying damage once the entity is dead, and only for positive amounts.
    /// </summary>
    public event System.Action<Health, float> OnRemoveLifeWhileDead;

    public event Action<Health, float> OnMaxChanged;
    public event Action<Health, float> OnLifeChanged;
    public event Action<Health, AddLifeEventArgs> OnTryAddLifeOnFullHealth;
    public event Action<Health, AddLifeEventArgs> OnLifeAdded;
    public event Action<Health, TakeDamageEventArgs> OnLifeRemoved;
    public event System.Action<Health, Component> OnBeforeLastLifeRemoved;
    public event System.Action<Health, Component> OnLastLifeRemoved;
    public event System.Action<Health, Component> OnAfterLastLifeRemoved;
    public event System.Action<Health> OnRevived;
    public event System.Action<Health> OnImmuneChange;
    public event System.Action<Health, Component, float> OnImmunityDamagesDodged;

    /// <summary>
    /// Static events fire for every Health instance, after that instance's own events.
    /// </summary>
    public static event System.Action<Health, float> AllOnLifeChanged;
    public static event System.Action<Health, AddLifeEventArgs> AllOnLifeAdded;
    public static event System.Action<Health, TakeDamageEventArgs> AllOnLifeRemoved;
    public static event System.Action<Health> AllOnLastLifeRemoved;
    public static event System.Action<Health> AllOnRevived;
    #endregion
    public ModifierStack<bool> ImuneModifier { get; private set; }
    /// <summary>
    /// The serialized flag is the base value that the immunity modifier stack computes on.
    /// </summary>
    public bool IsImune => ImuneModifier.Compute(_isImune);
    public bool IsDead => _isDead;

    private void Awake()
    {
        MaxHealthModifiers = new ModifierStack<float>();
        ImuneModifier = new ModifierStack<bool>();
        ResistanceModifiers = new ModifierStack<float>();
        _statsContainer = GetComponent<StatsContainer>();
        // The balance type scales the serialized base max health once at startup. It runs before
        // _currentHealth is set, so the entity spawns at the scaled value.
        switch (_heathInitBalanceType)
        {
            case HealthInitBalanceType.None:
                break;
            case HealthInitBalanceType.Enemy:
                _maxHealth = GlobalSettings.BalanceEnemyHealth(_maxHealth);
                break;
            case HealthInitBalanceType.Boss:
                _maxHealth = GlobalSettings.BalanceBossHealth(_maxHealth);
                break;
            case HealthInitBalanceType.Shield:
                _maxHealth = GlobalSettings.BalanceShieldHealth(_maxHealth);
                break;

            case HealthInitBalanceType.EnemyAndLevel:
                // Adds 25% per level index. At index 2 the factor is 1 + 2 * 0.25 = 1.5.
                _maxHealth = GlobalSettings.BalanceEnemyHealth(_maxHealth) * (1 + Globals.Instance.CurrentLevel.Index * 0.25f);
                break;
            default:
                break;
        }
        // Starts from the base maximum, before any max-health modifiers are applied.
        _currentHealth = _maxHealth;
        MaxHealthModifiers.OnStackChanged += OnMaxHealthChanged;
        ImuneModifier.OnStackChanged += ImuneModifiersStackChanged;
    }

    private void OnMaxHealthChanged(ModifierStack<float> stack, ModifierStack<float>.OnStackChangedEventArgs args)
    {
        float previousMaxHealth = args.PreviousStackChangeComputedValue;
        // Keeps the same fraction of life when the maximum changes. At 50 of 100, a new maximum of
        // 200 gives 100. A previous maximum of 0 gives a ratio of 1, which means full life.
        float ratio = (previousMaxHealth != 0) ? _currentHealth / previousMaxHealth : 1;
        _currentHealth = GetComputedMaxHealth() * ratio;
        // The value passed here is the new current health, not a delta as in RemoveLife and
        // AddLife.
        OnLifeChanged?.Invoke(this, _currentHealth);
        OnMaxChanged?.Invoke(this, GetComputedMaxHealth());
    }

    public float RemoveLife(float amount)
    {
        return this.RemoveLife(null, amount);
    }

    public float RemoveLife(Component source, float amount)
    {
        if (_isDead)
        {
            if (amount > 0)
            {
                OnRemoveLifeWhileDead?.Invoke(this, amount);
            }
            return 0f;
        }

        if (!gameObject.activeInHierarchy)
        {
            return 0f;
        }

        // Global immunity is checked before the ignore checks. It also raises
        // OnImmunityDamagesDodged, while being ignored returns silently.
        if (IsImune)
        {
            if (amount > 0)
            {
                OnImmunityDamagesDodged?.Invoke(this, source, amount);
            }
            return 0f;
        }

        if (source != null && this.IsIgnored(source.gameObject))
        {
            return 0f;
        }

        if (source != null && this.IsImuneTo(source.gameObject))
        {
            return 0f;
        }

        // With an effective resistance of 0.25, 10 damage becomes 7.5. With a resistance of 1 the
        // amount becomes 0 and the call returns below.
        amount *= 1f - Mathf.Clamp(ResistanceModifiers.Compute(_damageResistance), 0, 1f);

        if (amount == 0)
        {
            return 0f;
        }
        

        // A negative amount only throws if it gets past the earlier checks. A dead, immune or
        // ignored target returns 0 first.
        if (amount < 0)
        {
            throw new System.InvalidOperationException("If you want to add life use AddLife");
        }
        _currentHealth -= amount;

        float dealedDamages = amount;
        // Overkill is not counted. At 5 health and 8 damage with a floor of 0, health drops to -3,
        // the damage dealt is 8 + (-3) - 0 = 5, and health is clamped to 0.
        if (_currentHealth <= _minHealth)
        {
            dealedDamages = amount + _currentHealth - _minHealth;
            _currentHealth = _minHealth;
            if (_currentHealth <= 0f)
            {
                // SetDead runs before the life-removed events, so their listeners already see
                // IsDead and a CurrentHealth of 0.
                SetDead(source);
            }
        }
        OnLifeRemoved?.Invoke(this, new TakeDamageEventArgs() {Amount = dealedDamages, Source = source });
        OnLifeChanged?.Invoke(this, -dealedDamages);
        AllOnLifeRemoved?.Invoke(this, new TakeDamageEventArgs() { Amount = dealedDamages, Source = source });
        AllOnLifeChanged?.Invoke(this, -dealedDamages);

        if (_statsContainer)
        {
            _statsContainer.OnDamageTaken(dealedDamages);
        }

        // Damage dealt is credited to the source only if it exposes a stats container.
        if(!_ignoreForStatsAndHighlights)
        {
            IGetableStatsContainer container = source as IGetableStatsContainer;
            if (container != null)
            {
                if (container.StatsContainer)
                {
                    container.StatsContainer.OnDamageDealt(source, gameObject, dealedDamages);
                }
            }
        }

        return dealedDamages;
    }

    public float AddLife(float amount, bool evenIfDead = false, string key = "")
    {
        if (amount < 0)
        {
            throw new System.InvalidOperationException("If you want to remove life use RemoveLife");
        }

        float maxHealth = GetComputedMaxHealth();

        // Without evenIfDead, healing at 0 or below does nothing. This is how a revive through
        // AddLife is opted into.
        if (!evenIfDead && _currentHealth <= 0)
        {
            return 0;
        }

        // An exact-equality check raises the full-health event even for a zero amount, and then
        // returns before the zero check below.
        if (_currentHealth == GetComputedMaxHealth())
        {
            OnTryAddLifeOnFullHealth?.Invoke(this, new AddLifeEventArgs(amount, 0, key));
            return 0;
        }

        if(amount == 0f)
        {
            return 0f;
        }

        _currentHealth += amount;
        
        float addedAmount = amount;
        if (_currentHealth > maxHealth)
        {
            // Only the part that fits under the maximum counts. At 90 of 100, healing 25 adds 10.
            addedAmount = amount - (_currentHealth - maxHealth);
            _currentHealth = maxHealth;
        }

        AddLifeEventArgs args = new AddLifeEventArgs(amount, addedAmount, key);
        OnLifeAdded?.Invoke(this, args);
        OnLifeChanged?.Invoke(this, addedAmount);
        AllOnLifeAdded?.Invoke(this, args);
        AllOnLifeChanged?.Invoke(this, addedAmount);

        // Reached only through evenIfDead. Any positive health clears the dead flag.
        if (_isDead && _currentHealth > 0)
        {
            Debug.Log("Go back to life !");
            _isDead = false;
            OnRevived?.Invoke(this);
            AllOnRevived?.Invoke(this);
        }

        if(addedAmount > 0)
            Globals.Instance.DamagePopTextFactory.SpawnPopText(
                $"+{addedAmount:0.##}"
                , 1f, Color.green, transform.position);

        return addedAmount;
    }

    /// <summary>
    /// Can be called directly to kill regardless of health. Repeated calls return early, so the
    /// death events fire once.
    /// </summary>
    public void SetDead(Component source)
    {
        if (_isDead)
        {
            return;
        }

        // Raised while health and the dead flag still hold their old values.
        OnBeforeLastLifeRemoved?.Invoke(this, source);

        _currentHealth = 0f;
        _isDead = true;

        OnLastLifeRemoved?.Invoke(this, source);
        AllOnLastLifeRemoved?.Invoke(this);

        if (_statsContainer)
        {
            _statsContainer.OnDeath();
        }

        IGetableStatsContainer container = source as IGetableStatsContainer;
        if (container != null)
        {
            if (container.StatsContainer)
            {
                container.StatsContainer.OnKill(gameObject);
            }
        }

        if (_automaticDeath)
            GameObjectFactory.Destroy(gameObject);

        // The after-death event is deferred through a coroutine on this component. A log line is
        // written when automatic destruction is also enabled.
        if (OnAfterLastLifeRemoved != null)
        {
            if (_automaticDeath)
            {
                Debug.Log($"{gameObject} Not adviced to use the AfterLifeRemovedCallback with automatic death.");
            }
            StartCoroutine(InvokeOnAfterLastLifeRemoved(source));
        }
    }

    private IEnumerator InvokeOnAfterLastLifeRemoved(Component source)
    {
        // Yielding 0 resumes on the next frame, so OnAfterLastLifeRemoved fires one frame after
        // death.
        yield return 0;
        OnAfterLastLifeRemoved?.Invoke(this, source);
    }

    public float GetRatio()
    {
        return _currentHealth / GetComputedMaxHealth();
    }

    public bool IsFullLife()
    {
        return _currentHealth >= GetComputedMaxHealth();
    }

    /// <summary>
    /// Current health is not changed here. The new floor only takes effect on the next RemoveLife.
    /// </summary>
    public void SetMinimalHealth(float minimalHealth)
    {
        _minHealth = minimalHealth;
    }

    /// <summary>
    /// Keeps the current life fraction across the change, in the same way as the modifier path in
    /// OnMaxHealthChanged.
    /// </summary>
    public void SetMaximumHealth(float maximumHealth)
    {
        float ratio = GetRatio();

        _maxHealth = maximumHealth;
        _currentHealth = GetComputedMaxHealth() * ratio;
        OnLifeChanged?.Invoke(this, _currentHealth);
        OnMaxChanged?.Invoke(this, GetComputedMaxHealth());
    }

    /// <summary>
    /// OnImmuneChange fires only when the base value actually changes.
    /// </summary>
    public void SetDefaultImuneValue(bool value)
    {
        if (value != _isImune)
        {
            _isImune = value;
            OnImmuneChange?.Invoke(this);
        }
    }

    public void SetDefaultIgnoreValue(bool value)
    {
        // No event is raised here, unlike SetDefaultImuneValue.
        _isIgnore = value;
    }

    public void AddIsImuneToCallback(Func<GameObject, bool> callback)
    {
        _isImuneToCallbacks.Add(callback);
    }

    public void RemoveIsImuneToCallback(Func<GameObject, bool> callback)
    {
        _isImuneToCallbacks.Remove(callback);
    }

    /// <summary>
    /// Global immunity wins first. A null or destroyed source skips the per-source predicates, and
    /// the first predicate that returns true ends the search.
    /// </summary>
    public bool IsImuneTo(GameObject other)
    {
        if (IsImune)
        {
            return true;
        }

        if (other)
        {
            foreach (var item in _isImuneToCallbacks)
            {
                if (item(other))
                    return true;
            }
        }

        return false;
    }


    private void ImuneModifiersStackChanged(ModifierStack<bool> stack, ModifierStack<bool>.OnStackChangedEventArgs args)
    {
        OnImmuneChange?.Invoke(this);
    }

    public void AddIsIgnoredCallback(Func<GameObject, bool> callback)
    {
        _isIgnoredCallbacks.Add(callback);
    }

    public void RemoveIsIgnoredCallback(Func<GameObject, bool> callback)
    {
        _isIgnoredCallbacks.Remove(callback);
    }

    public bool IsIgnored(GameObject other)
    {
        if (_isIgnore)
        {
            return true;
        }
        // A null or destroyed GameObject is not ignored unless the global ignore flag is set.
        if (!other)
            return false;

        foreach (var item in _isIgnoredCallbacks)
        {
            if (item(other))
                return true;
        }
        return false;
    }

    public float GetComputedMaxHealth()
    {
        // The stack is created in Awake, so code that runs before Awake gets the unmodified
        // serialized value.
        if (MaxHealthModifiers == null)
        {
            return _maxHealth;
        }
        return MaxHealthModifiers.Compute(_maxHealth);
    }
}
