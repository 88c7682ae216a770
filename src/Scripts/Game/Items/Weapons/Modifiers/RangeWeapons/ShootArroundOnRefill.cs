/*
 * Fires back at nearby enemies after a refill. It counts weapon-fired projectiles since the last
 * refill, then schedules _waveCount waves, spaced _timeBetweenWaves apart. Each wave shoots that
 * count, at most 20, at close enemies.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShootArroundOnRefill : RangeWeaponModifier
{
    [SerializeField] private float _waveCount = 1;
    [SerializeField] private float _timeBetweenWaves = 0.25f;

    private int _shootedBullets;


    public override void OnProjectileLaunched(Projectile projectile, bool comeFromWeapon)
    {
        if (comeFromWeapon)
        {
            _shootedBullets++;
        }
    }


    private void ShootArround(int count)
    {
        _rangeWeapon.ShootProjectileToCloseEnemies(count);
    }


    public override void OnRefillAllAmmo(int a)
    {
        if(_shootedBullets == 0) return;

        _shootedBullets = Math.Min(_shootedBullets, 20);

        // Cancels waves still pending from an earlier refill.
        StopAllCoroutines();
        // A fractional count rounds up: 1.5 runs i = 0 and 1; with 30 shots, 2 waves and 0.25 s,
        // 20 projectiles go out at 0 s and 20 at 0.25 s.
        for (int i = 0; i < _waveCount; i++)
        {
            // Copied into a local so the delayed calls keep the count after the field is zeroed
            // below.
            var bulletToShoot = _shootedBullets; 
            CoroutineUtils.StartCoroutineDoAfterXSec(this, _timeBetweenWaves*i, () => ShootArround(bulletToShoot));
        }

        _shootedBullets = 0;
    }


    public IEnumerator ShootWaveAfter(int bulletCount, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        ShootArround(bulletCount);
    }
}
