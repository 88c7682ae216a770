/*
 * Range-weapon amelioration that sets the weapon's range to `_range`, default 5, through a set
 * modifier.
 */
using Modifiers;
using UnityEngine;

[CreateAssetMenu(fileName = "SetRange", menuName = "ScriptableObjects/Ameliorations/SetRange")]
public class SetRangeAmelioration : RangeWeaponAmelioration
{
    [SerializeField] private float _range = 5f;
    public float Range => _range;
    
    protected override void InternalApplyOnRangeWeapon(Hero hero, RangeWeapon weapon)
    {
        weapon.RangeModifier.AddSet(_range);
    }
}
