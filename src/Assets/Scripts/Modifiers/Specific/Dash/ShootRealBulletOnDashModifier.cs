/*
 * While a dash is active, fires real shots from the hero's range weapon, spread evenly over the
 * power's lifetime. Each shot aims at one of the three nearest attackable enemies within the
 * weapon's base range, or in a random direction if none is found. Shots cost ammo and are skipped
 * once the weapon is empty. Shots still pending when the dash ends are cancelled.
 */
using System;
using UnityEngine;
using System.Linq;

public class ShootRealBulletOnDashModifier : PowerModifier
{
    [SerializeField] private float _bulletRatio = .5f;
    [SerializeField] private int _bulletMax = 10;

    protected override Type TargetPowerType => typeof(DashPower);

    public float BulletRatio => _bulletRatio;

    public int BulletMax => _bulletMax;

    public override void OnApply()
    {
        base.OnApply();

        RangeWeapon rangeWeapon = ((DashPower)_power).Hero.GetRangeWeapon();

        float waitTimeMax = _power.MaxLifeTime;

        // The count is a share of the modified max ammo, rounded down and capped at _bulletMax.
        int bulletCount = Mathf.FloorToInt(rangeWeapon.GetMunitionMaxModifiedValue() * _bulletRatio);
        if (bulletCount > _bulletMax)
        {
            bulletCount = BulletMax;
        }

        // Dividing by bulletCount + 2 keeps shots off the dash's very start and end: 4 shots over
        // 1.2 s give a 0.2 s step, firing at 0.2, 0.4, 0.6 and 0.8 s.
        float waitTime = waitTimeMax / (float)(bulletCount + 2);
        float cumulatedWaitTime = waitTime;
        for (int i = 0; i < bulletCount; i++)
        {
            CoroutineUtils.StartCoroutineDoAfterXSec(this, cumulatedWaitTime, ShootRealBulletArround);
            cumulatedWaitTime += waitTime;
        }
    }

    private void ShootRealBulletArround()
    {
        Hero hero = ((DashPower)_power).Hero;
        RangeWeapon rangeWeapon = hero.GetRangeWeapon();

        // Choose direction
        GameObject enemy = Globals.Instance.GetAttackableCloseEnemies(hero.gameObject, rangeWeapon.GetRangeBaseValue()).Take(3).TakeOneRandom();
        Quaternion direction;
        if (enemy)
        {
            direction = hero.transform.GetYRotationTo(enemy.transform);
        }
        else
        {
            direction = Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0);
        }

        // An empty weapon only skips this shot; later scheduled shots still run and check again.
        if (rangeWeapon.CurrentMunition > 0)
        {
            // Shoot
            rangeWeapon.PublicInstantiateProjectilesSalve(direction);
            rangeWeapon.PlayShootSound();
            rangeWeapon.UseAmmo();
            rangeWeapon.DoShootingCameraShake();
        }
    }

    public override void OnEndActive()
    {
        base.OnEndActive();

        // Cancels the scheduled shots that have not fired yet.
        StopAllCoroutines();
    }
}
