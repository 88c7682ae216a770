/*
 * Registers a damage-multiplier callback on the projectile that multiplies damage by _ratio when
 * the hit object has a Boss component, so 10 damage becomes 20 with the default ratio; other
 * targets are unchanged.
 */
using UnityEngine;

public class MoreDamageAgainstBossModifier : ProjectileModifier
{
    [SerializeField] private float _ratio = 2f;

    public float Ratio => _ratio;

    public override void Initialize(Projectile projectile)
    {
        base.Initialize(projectile);
        projectile.ComputeDamageMutlipliersCallbacks.Add(MoreDamageIfBoss);
    }

    private float MoreDamageIfBoss(GameObject other, float currentDamage)
    {
        if (other.TryGetComponent<Boss>(out _))
        {
            return currentDamage * _ratio;
        }

        return currentDamage;
    }
}
