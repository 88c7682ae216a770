/*
 * Raises the weapon's attack speed by _ratioPerHit each time one of its projectiles deals damage,
 * up to _maxRatio, and resets the bonus to 0 on every full refill.
 */
using Modifiers;
using UnityEngine;

public class IncreaseAttackSpeedOnProjectileHitModifier : RangeWeaponModifier
{
    [SerializeField] private float _ratioPerHit = 0.05f;
    [SerializeField] private float _maxRatio = 1.5f;

    private AddPercentageBaseFloatModifier _attackSpeedModifier;

    public float RatioPerHit => _ratioPerHit;
    public float MaxRatio => _maxRatio;


    public override void Initialize(Weapon weapon)
    {
        base.Initialize(weapon);

        // Assumes the weapon is a RangeWeapon; the entry starts at 0, so there is no bonus before
        // the first hit.
        _attackSpeedModifier = (weapon as RangeWeapon).AttackSpeedModifier.AddPercentageBase(0f);
    }

    public override void OnRefillAllAmmo(int givenAmmo)
    {
        base.OnRefillAllAmmo(givenAmmo);
        _attackSpeedModifier.Set(0f);
    }


    public override void OnProjectileLaunched(Projectile projectile, bool comeFromWeapon)
    {
        base.OnProjectileLaunched(projectile, comeFromWeapon);
        // Every launched projectile is subscribed, whether or not the weapon itself fired it.
        projectile.OnDealDamage += OnProjectileDealsDamage;
    }


    private void OnProjectileDealsDamage(Projectile _, Health _1, bool _2, float damageDealt)
    {
        if(damageDealt == 0) return;

        if (_attackSpeedModifier.GetValue() >= _maxRatio) return;

        // The last step is clamped: at 1.48 with 0.05 per hit the value becomes 1.5, not 1.53;
        // with the defaults, 30 damaging hits reach the cap.
        var newRatio = Mathf.Min(_attackSpeedModifier.GetValue() + _ratioPerHit, _maxRatio);
        _attackSpeedModifier.Set(newRatio);
    }
}
