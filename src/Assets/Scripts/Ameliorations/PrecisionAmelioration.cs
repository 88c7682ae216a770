/*
 * Adds a multiply modifier of _ratio, 0.5 by default, to the range weapon's unprecision angle
 * stack, with no priority argument.
 */
using Modifiers;
using UnityEngine;

[CreateAssetMenu(fileName = "Precision", menuName = "ScriptableObjects/Ameliorations/Precision")]
public class PrecisionAmelioration : RangeWeaponAmelioration
{
    [SerializeField] private float _ratio = 0.5f;
    public float Ratio => _ratio;

    protected override void InternalApplyOnRangeWeapon(Hero hero, RangeWeapon weapon)
    {
        weapon.UnprecisionAngleModifier.AddMultiply(_ratio);
    }
}
