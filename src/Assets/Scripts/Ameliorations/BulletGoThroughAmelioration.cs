/*
 * Range-weapon upgrade that adds _goThroughCount to the weapon's go-through modifier at priority
 * 1. The override receives both the hero and a RangeWeapon.
 */
using Modifiers;
using UnityEngine;

[CreateAssetMenu(fileName = "BulletGoThrough", menuName = "ScriptableObjects/Ameliorations/BulletGoThrough")]
public class BulletGoThroughAmelioration : RangeWeaponAmelioration
{
    [SerializeField] private float _goThroughCount = 0.5f;
    public float GoThroughCount => _goThroughCount;

    protected override void InternalApplyOnRangeWeapon(Hero hero, RangeWeapon weapon)
    {
        weapon.GoThroughModifier.AddAdd(_goThroughCount, priority: 1);
    }
}
