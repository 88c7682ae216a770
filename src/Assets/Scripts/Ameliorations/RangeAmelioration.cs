/*
 * Adds _toAdd, 1 by default, to the range weapon's range modifier at priority 1.
 */
using Modifiers;
using UnityEngine;

[CreateAssetMenu(fileName = "Range", menuName = "ScriptableObjects/Ameliorations/Range")]
public class RangeAmelioration : RangeWeaponAmelioration
{
    [SerializeField] private float _toAdd = 1;
    public float ToAdd => _toAdd;

    protected override void InternalApplyOnRangeWeapon(Hero hero, RangeWeapon weapon)
    {
        weapon.RangeModifier.AddAdd(_toAdd, priority: 1);
    }
}
