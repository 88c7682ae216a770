/*
 * A range weapon that keeps firing while held. Starting an attack sets _shooting and StopShooting
 * clears it, and each Update spawns projectiles whenever _shooting is set and CanAttack allows.
 */
using System;

public class ContinuousGun : RangeWeapon
{
    protected override bool AllowStartShootingEvenIfCantShoot => true;
    protected override bool KeepShootStartedStateWhenDisable => true;
    protected override bool ContinuousAnimation => true;

    public event Action OnContinuousStartShooting;
    public event Action OnContinuousStopShooting;

    private bool _shooting;

    protected override void RangeWeaponInternalStartAttack()
    {
        base.RangeWeaponInternalStartAttack();
        _shooting = true;
        // Listeners get one start and one stop event per burst, not one per projectile.
        OnContinuousStartShooting?.Invoke();
    }

    protected override void StopShooting()
    {
        base.StopShooting();
        _shooting = false;
        OnContinuousStopShooting?.Invoke();
    }

    protected override void Update()
    {
        base.Update();
        if (_shooting && CanAttack())
        {
            InstantiateProjectiles();
        }
    }
}
