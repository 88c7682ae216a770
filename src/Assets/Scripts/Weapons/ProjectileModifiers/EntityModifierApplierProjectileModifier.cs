/*
 * On each collision, this projectile modifier clones the EntityModifier found on a configured
 * prefab onto the hit object and passes it the projectile's stats container. ApplyModifier is
 * virtual and returns the new instance. It returns null when the prefab has no such component or
 * the clone could not be set up.
 */
using UnityEngine;

public class EntityModifierApplierProjectileModifier : ProjectileModifier
{
    [SerializeField]
    protected GameObject _entityModifierPrefab;

    protected virtual EntityModifier ApplyModifier(GameObject other, float damageDealt, bool letalBullet)
    {
        EntityModifier entityModifier = _entityModifierPrefab.GetComponent<EntityModifier>();
        if (!entityModifier)
        {
            Debug.LogError("Error: No entity modifier on " + _entityModifierPrefab.name);
            return null;
        }

        EntityModifier instance = entityModifier.CloneAndInitializeOnIfPossible(other);
        if (!instance)
        {
            return null;
        }

        // The projectile may already be destroyed when this runs; the instance is still returned
        // in that case, but without a stats container.
        if (_projectile)
        {
            instance.StatsContainer = _projectile.StatsContainer;
        }
        else
        {
            Debug.LogError("Projectile dead(?) so no stats container");
        }

        return instance;
    }

    public override void ApplyCollisionWith(GameObject other, float damageDealt, bool letalBullet)
    {
        ApplyModifier(other, damageDealt, letalBullet);
    }
}
