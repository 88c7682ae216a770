/*
 * Derives the flee and approach ranges from the range weapon's modified range after the base
 * Awake, so positive ratios replace any randomized values; with a weapon range of 6 and the
 * default ratios, the enemy flees below 3 and approaches beyond 6.
 */
using UnityEngine;

public class StayInRangeOfTargetRangeWeaponAI : StayInRangeOfTargetAI
{
    [Tooltip("Put -1 to be ignored and keep _rangeFlee value.")]
    [SerializeField] private float _ratioRangeFlee = 0.5f;
    [Tooltip("Put -1 to be ignored and keep _rangeToGo value.")]
    [SerializeField] private float _ratioRangeGoTo = 1;
    [SerializeField] private RangeWeapon _rangeWeapon;

    protected override void Awake()
    {
        base.Awake();

        float weaponRange = _rangeWeapon.GetRangeModifiedValue();
        if (_ratioRangeFlee > 0)
            _rangeFlee = weaponRange * _ratioRangeFlee;

        if (_ratioRangeGoTo > 0)
            _rangeGoToTarget = weaponRange * _ratioRangeGoTo;
    }
}
