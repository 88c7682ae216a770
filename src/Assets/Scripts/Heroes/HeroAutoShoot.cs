using UnityEngine;

/// <summary>
/// This script is here simply in case we want to have aim assist in certains scene (like boss ones) with out this feature, even if we really are not aiming a targeted enemies, auto aim still shoot in the right direction (towards the targeted enemy)
/// </summary>
public class HeroAutoShoot : MonoBehaviour
{
    Hero _hero;

    private void Start()
    {
        _hero = GetComponent<Hero>();   
    }

    private void Update()
    {
        if (_hero.AimLockedEnemy == null)
            return;

        // Targets without AutoAimTargetInfo are always auto-shot; only an info whose AutoShot is
        // false opts a target out.
        if (_hero.AimLockedEnemy.TryGetComponent<AutoAimTargetInfo>(out AutoAimTargetInfo autoAimTargetInfo) && !autoAimTargetInfo.AutoShot)
            return;

        var rangeWeapon = _hero.GetRangeWeapon();

        // Fires one FastShoot per frame whenever the weapon is ready and not reloading.
        if (!rangeWeapon.CanAttack())
            return;

        if (rangeWeapon.IsReloading)
            return;

        rangeWeapon.FastShoot();
    }
}
