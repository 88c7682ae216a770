/*
 * Range-weapon upgrade that adds a base-percentage attack speed modifier, 0.5 by default, at
 * priority 2, the same priority DamageAmelioration uses for damage.
 */
using Modifiers;
using UnityEngine;

[CreateAssetMenu(fileName = "AttackSpeed", menuName = "ScriptableObjects/Ameliorations/AttackSpeed")]
public class AttackSpeedAmelioration : RangeWeaponAmelioration
{
    [SerializeField] private float _ratio = 0.5f;
    public float Ratio => _ratio;

    protected override void InternalApplyOnRangeWeapon(Hero hero, RangeWeapon weapon)
    {
        weapon.AttackSpeedModifier.AddPercentageBase(_ratio, priority: 2);
    }
}
