/*
 * Applies a poison entity modifier on hit and adds the poison's trail particles to the projectile.
 * The poison's damage per second comes from the firing weapon's stats.
 */
using UnityEngine;

public class PoisonApplierProjectileModifier : EntityModifierApplierProjectileModifier
{
    [SerializeField]
    private float _damageRatio = 1;

    [SerializeField]
    private ParticleSystem[] _trailParticles;

    public override void Initialize(Projectile projectile)
    {
        base.Initialize(projectile);
        _projectile.AddTrailParticles(_trailParticles);
    }

    protected float GetEntityModifierDamagePerSecond()
    {
        // Weapon damage times attack speed times the ratio. For example, 10 damage at 2 attacks/s
        // with ratio 1 gives 20 damage per second.
        return _parentWeapon.GetDamageModifiedValue() *  _parentWeapon.GetRealAttackSpeed() * _damageRatio;
    }

    protected override EntityModifier ApplyModifier(GameObject other, float damageDealt, bool letalBullet)
    {
        // Writes the current value onto the prefab's component before the base call, so the
        // comparison made there uses up-to-date numbers.
        _entityModifierPrefab.GetComponent<PoisonModifier>().SetDamagePerSeconds(GetEntityModifierDamagePerSecond()); // what ShouldReplace compares
        PoisonModifier poison = (PoisonModifier)base.ApplyModifier(other, damageDealt, letalBullet);

        // The base call may return null, in which case nothing is applied.
        if (poison)
        {
            // Sets the value on the applied instance as well, not only on the prefab.
            poison.SetDamagePerSeconds(GetEntityModifierDamagePerSecond());
        }
        return poison;
    }
}
