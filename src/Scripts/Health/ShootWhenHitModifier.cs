/*
 * Fires projectiles from a range weapon when the attached health loses life. Awake subscribes to
 * the health's life-removed event, starts the step tracker at max health and finds a weapon if
 * none is assigned; OnDestroy unsubscribes. Each loss must pass an optional cooldown and an
 * optional life-step threshold before a volley, and a separate count is used once health reaches
 * zero.
 */
using UnityEngine;

[Icon("Assets/Editor/Icons/health.png")]
public class ShootWhenHitModifier : HealthModifier
{
    [SerializeField] private int _bulletCount = 3;
    [SerializeField] private int _bulletOnDeath = 10;
    [SerializeField] private bool _miniProjectile = false;
    [SerializeField] private bool _shootClosestTarget = true;
    [SerializeField, Tooltip("If you want to shoot only when you lose X amount of life and not on every hits. If null: every hits. Won't shoot multiple times if you go through mulitple steps on one hit.")] 
    private SN<float> _lifeStep = (float?)null;
    [SerializeField] private SN<float> _timeBetweenProc = (float?)null;
    [SerializeField] private RangeWeapon _weapon = null;

    private float _lastLifeStepSeen;

    private float _lastProcTime;
    public int BulletCount { get => _bulletCount;  }
    protected override void Awake()
    {
        base.Awake();
        _health.OnLifeRemoved += OnLifeLost;
        _lastLifeStepSeen = _health.MaxHealth;

        if (!_weapon)
        {
            Hero h;
            // Heroes supply their weapon through GetRangeWeapon; anything else uses the first
            // RangeWeapon found in its children.
            if (_health.gameObject.TryGetComponent<Hero>(out h))
            {
                _weapon = h.GetRangeWeapon();
            }
            else
            {
                _weapon = _health.gameObject.GetComponentInChildren<RangeWeapon>();
            }
        }

        if (!_weapon)
        {
            Debug.LogWarning(GameObjectUtils.GetFullPath(gameObject) + ": No weapon");
        }

        _lastProcTime = 0;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_health)
        {
            _health.OnLifeRemoved -= OnLifeLost;
        }
    }

    private void OnLifeLost(Health health, Health.TakeDamageEventArgs _)
    {
        // A null cooldown disables this check entirely.
        if (_timeBetweenProc.HasValue && Time.time - _lastProcTime < (float?)_timeBetweenProc) 
        {
            return;
        }

        float currentHealth = _health.CurrentHealth;
        // At zero health the step check is skipped, so the death volley only depends on the
        // cooldown.
        if(currentHealth > 0 && _lifeStep.HasValue)
        {
            if (_lastLifeStepSeen - currentHealth < (float?)_lifeStep)
            {
                return;
            }

            // Example: step 25, tracker 100, health falls to 40; the tracker drops to 75, then 50,
            // and stops because 25 is below 40, giving one volley.
            while (_lastLifeStepSeen - _lifeStep.Value >= currentHealth)
            {
                _lastLifeStepSeen -= _lifeStep.Value;
            }
        }

        int bulletCount = _bulletCount;
        if (_health.CurrentHealth <= 0)
        {
            bulletCount = _bulletOnDeath;
        }

        // A zero count returns before the cooldown timer is updated.
        if(bulletCount == 0)
        {
            return;
        }

        _lastProcTime = Time.time;
        _weapon.ShootProjectileToCloseEnemies(bulletCount, _miniProjectile, _shootClosestTarget);
    }
}
