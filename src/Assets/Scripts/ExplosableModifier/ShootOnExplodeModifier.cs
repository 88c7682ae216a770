/*
 * On explosion, fires _bulletToShoot projectiles from _weapon evenly around the Y axis, starting
 * at the object's current yaw.
 */
using UnityEngine;

public class ShootOnExplodeModifier : ExplosableModifier
{
    [SerializeField] private RangeWeapon _weapon;
    [SerializeField] private int _bulletToShoot = 5;

    public override void OnExplode()
    {
        float angle = transform.rotation.eulerAngles.y;
        // Five bullets give 72 degrees between shots; with zero the loop never runs.
        float delta = 360f / _bulletToShoot;
        for (int i = 0; i < _bulletToShoot; i++)
        {
            _weapon.InstantiateProjectile(transform.position, Quaternion.Euler(0, angle, 0), true);
            angle += delta;
        }
    }
}
