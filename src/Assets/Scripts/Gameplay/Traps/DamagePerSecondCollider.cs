/*
 * Deals periodic damage to objects that have stayed in a ColliderKeeper's collision longer than
 * _timeBeforeDamage. Every tick each such object with a living Health takes _damagePerSeconds ×
 * _tickTime, after filtering by team and scaling by the trap ratio. Each hit then applies an
 * optional entity modifier, notifies any ProjectileImpactHandler, and raises OnDamageDealt.
 */
using Stats;
using System;
using UnityEngine;

public class DamagePerSecondCollider : MonoBehaviour, IHaveStatsContainer
{
    [SerializeField]
    private ColliderKeeper _colliderKeeper;

    [SerializeField]
    private float _damagePerSeconds = 1;
    [SerializeField]
    private float _tickTime = .25f;

    [SerializeField]
    private float _timeBeforeDamage;

    [SerializeField]
    private SN<Team> _teamThatTakeDamage;

    [SerializeField]
    private GameObject _entityModifierPrefab;

    public float DamagePerSeconds => _damagePerSeconds;
    public float TickTime => _tickTime;

    public event Action<DamagePerSecondCollider, Health> OnDamageDealt;
    public StatsContainer StatsContainer { get; set; }

    private float _time;

    private bool _isTrap;

    private void Awake()
    {
        HaveTeam ownerTeam = GetComponent<HaveTeam>();
        if (ownerTeam)
        {
            // An owner team on this object replaces the serialized target team with the opposing
            // one.
            _teamThatTakeDamage = ownerTeam.Team.GetOtherTeam();
        }

        // Set when any Trap is found on this object or its parents; only then is
        // TrapDamageTakerProperty consulted.
        _isTrap = GetComponentInParent<Trap>();

        if (!_colliderKeeper)
        {
            Debug.LogWarning("No collider keeper");
        }
    }

    private void Update()
    {
        if (!_colliderKeeper)
        {
            return;
        }

        _time += Time.deltaTime;
        if (_time > _tickTime)
        {
            // The timer is reset to zero instead of reduced, so each tick ends on the first frame
            // past _tickTime.
            _time = 0;

            foreach (GameObject touched in _colliderKeeper.GetGameObjectsInCollisionForMoreThan(_timeBeforeDamage))
            {
                if (touched.TryGetComponent(out Health health) && health.IsDead == false)
                {
                    // Skips only targets whose team is known and differs from the damaged team;
                    // objects without HaveTeam, or any object when no team is set, are hit.
                    if (_teamThatTakeDamage.HasValue && touched.TryGetComponent(out HaveTeam touchedOwnerTeam) && touchedOwnerTeam.Team != _teamThatTakeDamage.Value)
                    {
                        continue;
                    }

                    // With the defaults 1 and 0.25 this is 0.25 per tick; a trap ratio of 0.5
                    // makes it 0.125, and a ratio of 0 or below skips the hit via the check below.
                    float damage = _damagePerSeconds * _tickTime;
                    
                    if (_isTrap && touched.TryGetComponent(out TrapDamageTakerProperty trapDamageTakerProperty))
                    {
                        damage *= trapDamageTakerProperty._damageRatio;
                    }

                    if (damage > 0)
                    {
                        float damageDealt = health.RemoveLife(this, damage);
                        if (_entityModifierPrefab)
                        {
                            _entityModifierPrefab.GetComponent<EntityModifier>().CloneAndInitializeOnIfPossible(touched);
                        }

                        if (touched.TryGetComponent(out ProjectileImpactHandler projectileImpact))
                        {
                            // Passes on the damage RemoveLife reports as dealt, which may differ
                            // from the amount requested.
                            projectileImpact.OnContact(gameObject, transform.position, damageDealt);
                        }

                        OnDamageDealt?.Invoke(this, health);
                    }
                }
            }
        }
    }
}
