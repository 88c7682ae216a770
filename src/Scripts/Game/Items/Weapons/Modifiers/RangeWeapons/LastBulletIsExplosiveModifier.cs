/*
 * Turns weapon-fired projectiles launched while the weapon reports it is in its last bullets of
 * ammo into explosives: each gets an Explosable with _explosableData, is linked to it, and is
 * enlarged.
 */
using UnityEngine;

public class LastBulletIsExplosiveModifier : RangeWeaponModifier
{
    [SerializeField] private ExplosableData _explosableData;
    [SerializeField] private float _scaleRatio = 1.5f;

    public float AmmoCountRatio => 0.2f;


    public override void OnProjectileLaunched(Projectile projectile, bool comeFromWeapon)
    {
        if(!comeFromWeapon) return;

        if (!_rangeWeapon.IsInLastBulletsAmmo()) return;

        var explosable = projectile.gameObject.AddComponent<Explosable>();
        explosable.SetExplosableData(_explosableData);
        projectile.SetExplosable(explosable);
        // Multiplies the current scale, so 1.5 makes each axis half again as large.
        projectile.transform.localScale *= _scaleRatio;
    }
}
