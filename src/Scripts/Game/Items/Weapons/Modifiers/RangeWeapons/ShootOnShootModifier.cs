/*
 * Trades damage for extra shots. Initialize multiplies the weapon's damage by 1 -
 * _damageRatioRemove once. Every salvo then fires _bulletToShoot times the modified
 * bullets-per-shot as extra projectiles, at random yaws around the parent's facing.
 */
using Modifiers;
using UnityEngine;

public class ShootOnShootModifier : RangeWeaponModifier
{
    [SerializeField] private int _bulletToShoot = 3;
    [SerializeField] private float _damageRatioRemove = 0.25f;
    [SerializeField] private float _angle = 45;

    /// <summary>
    /// You have to re calculate how much bullet will be really shoot 
    /// </summary>
    public int BulletToShoot => _bulletToShoot;
    public float DamageRatioRemove => _damageRatioRemove;

    public override void Initialize(Weapon weapon)
    {
        base.Initialize(weapon);

        (weapon as RangeWeapon).DamageModifier.AddMultiply(1-_damageRatioRemove);
    }


    public override void OnSalveShoot()
    {
        base.OnSalveShoot();

        var cannonAngle = _rangeWeapon.GetParent().transform.rotation.eulerAngles.y;
        // With 3 and 2 bullets per shot, six extra projectiles are made; the default 0.25 leaves
        // 75% damage on all weapon shots.
        for (int i = 0; i < _bulletToShoot*_rangeWeapon.GetBulletPerShotModifiedValue(); i++)
        {
            // Offset picked between -_angle and _angle degrees, 45 by default.
            var randomAngle = UnityEngine.Random.Range(-_angle, _angle);
            var finalAngle = cannonAngle + randomAngle;
            _rangeWeapon.InstantiateProjectile((_weapon as RangeWeapon).GetShootStartPosition(), Quaternion.Euler(0, finalAngle, 0), true);
        }
    }
}
