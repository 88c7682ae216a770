/*
 * Adds a base-percentage modifier, 0.5 by default, to the range weapon's maximum munition at
 * priority 1.
 */
using Modifiers;
using UnityEngine;

[CreateAssetMenu(fileName = "MunitionMax", menuName = "ScriptableObjects/Ameliorations/MunitionMax")]
public class MunitionAmelioration : RangeWeaponAmelioration
{
    [SerializeField] private float _ratio = 0.5f; 
    public float Ratio => _ratio;

    protected override void InternalApplyOnRangeWeapon(Hero hero, RangeWeapon weapon)
    {
        weapon.MunitionMaxModifier.AddPercentageBase(_ratio, priority: 1);
    }
}
