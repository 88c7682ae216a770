/*
 * Base for range weapon modifiers: stores the weapon as a RangeWeapon and offers empty virtual
 * hooks for a full refill, before and after a projectile launch, and a salvo shot, which
 * subclasses override.
 */
using UnityEngine;

public class RangeWeaponModifier : WeaponModifier
{
    [ReadOnlyField]
    [SerializeField] protected RangeWeapon _rangeWeapon;

    public override void Initialize(Weapon weapon)
    {
        base.Initialize(weapon);

        _rangeWeapon = weapon as RangeWeapon;
        // A non-range weapon only logs a warning, leaving _rangeWeapon null for subclasses.
        if (!_rangeWeapon)
        {
            Debug.LogWarning("Invalid weapon");
        }
    }



    public virtual void OnRefillAllAmmo(int givenAmmo)
    {

    }

    public virtual void BeforeProjectileLaunched(bool comeFromWeapon)
    {

    }


    public virtual void OnProjectileLaunched(Projectile projectile, bool comeFromWeapon)
    {

    }


    public virtual void OnSalveShoot()
    {

    }
}
