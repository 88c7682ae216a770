/*
 * When a dash ends, spawns one rocket at the range weapon's shoot point. It aims on the Y axis at
 * the first attackable enemy within 4 units, or at a random angle. Its Bullet takes the weapon as
 * owner, with the values in _setWeaponArgs as overrides.
 */
using System;
using System.Linq;
using UnityEngine;

public class ShootRocketOnDashModifier : PowerModifier
{
    [SerializeField] private GameObject _rocketPrefab;
    [SerializeField] private Projectile.SetWeaponArgs _setWeaponArgs = new()
    {
        GoThroughOverride = 0,
        RangeOverride = 10,
        SpeedOverride = .25f,
        DamageOverride = 10f
    };
    
    public override void OnEndActive()
    {
        base.OnEndActive();

        Hero hero = _power.Parent.GetComponent<Hero>();
        RangeWeapon rangeWeapon = hero.GetRangeWeapon();

        // Choose direction
        GameObject enemy = Globals.Instance.GetAttackableCloseEnemies(hero.gameObject, 4f).FirstOrDefault();
        float yAngle;
        if (enemy)
        {
            yAngle = hero.transform.GetYRotationTo(enemy.transform).eulerAngles.y;
        }
        else
        {
            yAngle = UnityEngine.Random.Range(0f, 360f);
        }

        GameObject rocket = GameObjectFactory.Instantiate(_rocketPrefab, rangeWeapon.GetShootStartPosition(), Quaternion.Euler(0, yAngle, 0));

        rocket.GetComponent<Bullet>().SetWeapon(rangeWeapon, _setWeaponArgs);
    }
}
