/*
 * Damages objects hit by this particle system, at most once per _immunityTime per object. Each
 * collision first drops expired entries from the seen list and skips objects still listed.
 * Otherwise it applies the optional entity modifier and _damage to the object's Health, forwards
 * the damage taken to its ProjectileImpactHandler, and then lists the object.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticlesCollisionDamagePerSeconds : MonoBehaviour
{
    [SerializeField, Tooltip("To not take damage on every particles")] private float _immunityTime = 1f;
    [SerializeField] private float _damage = 1f;
    [SerializeField, Tooltip("If you want to apply an entity modifier when dealing damage")] private EntityModifier _entityModifier = default;

    private List<SeenTarget> _seenEntity;

    private void Awake()
    {
        _seenEntity = new List<SeenTarget>();
    }

    void OnParticleCollision(GameObject other)
    {
        // Example: with immunity 1, an object hit at 3.0 is skipped until a collision after 4.0
        // clears its entry.
        _seenEntity.RemoveAll(s => Time.time - s.Time > _immunityTime);
        if(_seenEntity.Any(e => e.Target == other))
        {
            return;
        }


        if (other.TryGetComponent(out Health h))
        {
            if (_entityModifier)
            {
                _entityModifier.CloneAndInitializeOnIfPossible(other);
            }
            float damageTook = h.RemoveLife(_damage);
            if (other.TryGetComponent(out ProjectileImpactHandler handler))
            {
                handler.OnContact(gameObject, transform.position, damageTook);
            }
        }
        // Recorded even without Health, so such objects are also skipped until their entry
        // expires.
        _seenEntity.Add(new SeenTarget()
        {
            Target = other,
            Time = Time.time
        });
    }

    private class SeenTarget
    {
        public GameObject Target;
        public float Time;
    }
}
