/*
 * A range weapon that spawns its projectiles the moment an attack starts, without waiting on an
 * animation.
 */
using UnityEngine;

public class NoAnimationGun : RangeWeapon
{
    protected override bool AllowStartShootingEvenIfCantShoot => false;

    protected override bool KeepShootStartedStateWhenDisable => false;

    protected override bool ContinuousAnimation => false;

    protected override void RangeWeaponInternalStartAttack()
    {
        base.RangeWeaponInternalStartAttack();
        InstantiateProjectiles();
    }
}
