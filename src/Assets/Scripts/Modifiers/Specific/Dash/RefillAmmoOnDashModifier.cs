/*
 * When a dash ends, gives the hero's range weapon back a share of its modified maximum ammo.
 */
using System;
using UnityEngine;

public class RefillAmmoOnDashModifier : PowerModifier
{
    [SerializeField] private float _ammoRefillRatio = 0.25f;
    
    public float AmmoRefillRatio => _ammoRefillRatio;

    protected override Type TargetPowerType => typeof(DashPower);

    public override void OnEndActive()
    {
        base.OnEndActive();

        RangeWeapon weapon = _power.Parent.GetComponent<Hero>().GetRangeWeapon();
        // Rounded up: a max of 10 with ratio 0.25 gives 2.5, refilled as 3.
        int munitionToAdd = Mathf.CeilToInt(weapon.GetMunitionMaxModifiedValue() * _ammoRefillRatio);
        weapon.RefillMunition(munitionToAdd);
    }
}
