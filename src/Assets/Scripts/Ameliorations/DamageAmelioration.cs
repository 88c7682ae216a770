/*
 * Range-weapon upgrade that adds a base-percentage damage modifier, 0.5 by default, at priority 2,
 * lower than the priority 3 multiply used by MultiplyDamageAmelioration.
 */
using Modifiers;
using UnityEngine;

[CreateAssetMenu(fileName = "Damage", menuName = "ScriptableObjects/Ameliorations/Damage")]
public class DamageAmelioration : RangeWeaponAmelioration
{
    [SerializeField] public float _ratio = 0.5f;
    public float Ratio => _ratio;

    protected override void InternalApplyOnRangeWeapon(Hero hero, RangeWeapon weapon)
    {
        weapon.DamageModifier.AddPercentageBase(_ratio, priority: 2);
    }
}
