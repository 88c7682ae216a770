/*
 * Boosts the range weapon's damage with a percentage-base entry while the weapon reports it is in
 * its first bullets of ammo. Before each weapon-fired projectile, the entry is added or removed to
 * match IsInFirstBulletsAmmo. A full refill and destruction both remove it, so the boost starts
 * again from the first shot after a reload.
 */
using Modifiers;
using UnityEngine;

public class AfterReloadFirstBulletsDealsMoreDamageModifier : RangeWeaponModifier
{
    [SerializeField] private float _damageRatio = 1.5f;

    public float DamageRatio => _damageRatio;
    public float FirstBulletCountRatio => 0.19999999f;


    /// <summary>
    /// Handle of the damage entry on the weapon's stack; null means no boost is active, and keeping
    /// it lets that exact entry be removed.
    /// </summary>
    private Modifier _modifier;

    protected override void OnDestroy()
    {
        RemoveModfier();
    }

    private void AddModifier()
    {
        if (_modifier == null)
        {
            _modifier = _rangeWeapon.DamageModifier.AddPercentageBase(_damageRatio);
        }
    }


    private void RemoveModfier()
    {
        if (_modifier != null)
        {
            _modifier.RemoveFromStack();
            _modifier = null;
        }
    }


    public override void OnRefillAllAmmo(int a)
    {
        base.OnRefillAllAmmo(a);
        RemoveModfier();
    }

    public override void BeforeProjectileLaunched(bool comeFromWeapon)
    {
        base.BeforeProjectileLaunched(comeFromWeapon);

        // Projectiles not fired by the weapon itself leave the boost unchanged.
        if (!comeFromWeapon) return;

        var shoudAdd = _rangeWeapon.IsInFirstBulletsAmmo();

        if (_modifier != null && !shoudAdd)
        {
            RemoveModfier();
        }
        else if (_modifier == null && shoudAdd)
        {
            AddModifier();
        }
    }
}
