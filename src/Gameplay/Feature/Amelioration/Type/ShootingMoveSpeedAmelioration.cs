/*
 * Range-weapon amelioration that sets, through a set modifier, the move-speed ratio applied while
 * shooting; the default of 1 is the configured value.
 */
using Modifiers;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "ShootingMoveSpeed", menuName = "ScriptableObjects/Ameliorations/ShootingMoveSpeed")]
public class ShootingMoveSpeedAmelioration : RangeWeaponAmelioration
{
    [SerializeField] private float _ratioToSet = 1f;
    public float RatioToSet => _ratioToSet;
 
    protected override void InternalApplyOnRangeWeapon(Hero hero, RangeWeapon weapon)
    {
        weapon.MoveSpeedWhileShootingModifier.AddSet(_ratioToSet);
    }
}
