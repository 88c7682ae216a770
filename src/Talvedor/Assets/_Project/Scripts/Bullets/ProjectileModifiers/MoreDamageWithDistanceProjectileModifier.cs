/*
 * Adds bonus damage that grows with the distance the projectile has travelled, up to a cap.
 */
using UnityEngine;

public class MoreDamageWithDistanceProjectileModifier : ProjectileModifier
{
    [SerializeField]
    private float _ratioPerMeter = 0.1f;
    [SerializeField]
    private float _maxRatio = 0.5f;

    public float RatioPerMeter { get => _ratioPerMeter; }
    public float MaxRatio { get => _maxRatio; }

    public override void Initialize(Projectile projectile)
    {
        base.Initialize(projectile);

        // Registered in the callbacks that run before the damage multipliers, so multipliers also
        // scale this bonus.
        projectile.BeforeComputeDamageMutlipliersCallbacks.Add(MoreDamageWithDistance);
    }

    private float MoreDamageWithDistance(GameObject other, float currentDamage)
    {
        // After 3 m at 0.1 per meter, the ratio is 0.3. From 5 m onward it is held at the 0.5
        // maximum.
        float ratio = _projectile.GetDistanceDone() * _ratioPerMeter;

        if (ratio >= _maxRatio)
            ratio = _maxRatio;

        // The bonus is based on base damage, not on current damage. With a base of 20 and a ratio
        // of 0.3, 20 becomes 26.
        return currentDamage + _projectile.GetBaseDamage() * ratio;
    }
}
