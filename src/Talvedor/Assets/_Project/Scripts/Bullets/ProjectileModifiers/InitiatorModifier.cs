/*
 * Multiplies a projectile's damage against targets at full health. It does this through the
 * projectile's damage-multiplier callbacks.
 */
using UnityEngine;

public class InitiatorModifier : ProjectileModifier
{
    [SerializeField]
    private float _damageIncreaseRatio = 2;

    public float DamageIncreaseRatio { get => _damageIncreaseRatio; }

    public override void Initialize(Projectile projectile)
    {
        base.Initialize(projectile);

        projectile.ComputeDamageMutlipliersCallbacks.Add(MoreDamageIfInitiate);
    }

    private float MoreDamageIfInitiate(GameObject other, float currentDamage)
    {
        // Targets with no Health, or not at full life, keep the current damage. With a ratio of 2,
        // 30 damage becomes 60.
        if (other.TryGetComponent<Health>(out Health health) && health.IsFullLife())
        {
            return currentDamage * _damageIncreaseRatio;
        }

        return currentDamage;
    }
}
