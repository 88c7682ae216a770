/*
 * Adds a multiply modifier, 1.5 by default, to the range weapon's damage at priority 3, higher
 * than the priority 2 percentage damage upgrade.
 */
using Modifiers;
using UnityEngine;

[CreateAssetMenu(fileName = "MultiplyDamage", menuName = "ScriptableObjects/Ameliorations/MultiplyDamage")]
public class MultiplyDamageAmelioration : RangeWeaponAmelioration
{
    [SerializeField] public float _ratio = 1.5f; 
    public float Ratio => _ratio;

    protected override void InternalApplyOnRangeWeapon(Hero hero, RangeWeapon weapon)
    {
        weapon.DamageModifier.AddMultiply(_ratio, priority: 3);
    }
}
