/*
 * When a dash ends, fires _bulletCount projectiles from the hero's range weapon toward close
 * enemies.
 */
using System;
using UnityEngine;

public class ShootOnDashModifier : PowerModifier
{
    [SerializeField] private int _bulletCount = 3;

    public int BulletCount => _bulletCount;

    protected override Type TargetPowerType => typeof(DashPower);

    public override void OnEndActive()
    {
        base.OnEndActive();

        Hero hero = _power.Parent.GetComponent<Hero>();
        hero.GetRangeWeapon().ShootProjectileToCloseEnemies(_bulletCount, true, true);
    }
}
