/*
 * Counts damage events from projectiles the weapon fires. Once the count reaches _hitCountLimit,
 * the next weapon-fired projectile is passed to the instanciator and the count restarts at 0.
 */
using UnityEngine;

public class ProjectileModifierAfterSomeHits : RangeWeaponModifier
{
    [SerializeField] private int _hitCountLimit;
    [SerializeField] private ProjectileModifierInstanciator _projectileModifierInstanciator;

    private int _currentHitCount;

    public int HitCountLimit => _hitCountLimit;


    public override void OnProjectileLaunched(Projectile projectile, bool comeFromWeapon)
    {
        base.OnProjectileLaunched(projectile, comeFromWeapon);

        if (!comeFromWeapon) return;

        // With a limit of 3, three damaging hits make the following shot the special one; a limit
        // of 0 or less makes every weapon shot eligible.
        if (_currentHitCount >= _hitCountLimit)
        {
            _currentHitCount = 0;
            _projectileModifierInstanciator.InstanciateModifierToProjectileIfWanted(projectile);
        }

        projectile.OnDealDamage += OnProjectileDealDamage;
    }

    private void OnProjectileDealDamage(Projectile projectile, Health health, bool arg2, float arg3)
    {
        _currentHitCount++;
    }
}
