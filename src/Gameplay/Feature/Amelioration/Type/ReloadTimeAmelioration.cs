/*
 * Range-weapon amelioration that lowers the maximum reload time by passing the negated ratio as a
 * base percentage; the default 0.2 passes -0.2.
 */
using Modifiers;
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "ReloadTime", menuName = "ScriptableObjects/Ameliorations/ReloadTime")]
public class ReloadTimeAmelioration : RangeWeaponAmelioration
{
    [SerializeField] private float _ratio = 0.2f;
    public float Ratio => _ratio;
    
    protected override void InternalApplyOnRangeWeapon(Hero hero, RangeWeapon weapon)
    {
        weapon.ReloadTimeMaxModifier.AddPercentageBase(-_ratio);
    }
}
