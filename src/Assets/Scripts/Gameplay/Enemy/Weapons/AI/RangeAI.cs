/*
 * Weapon AI for range weapons: the target is attackable when it is within the weapon's modified
 * range and nothing blocks the shot, and an attack calls FastShoot.
 */
using UnityEngine;


public class RangeAI : WeaponAI
{
    private RangeWeapon RangeWeapon => (RangeWeapon)_weapon;


	protected override void Awake()
	{
		base.Awake();
	}

	protected override void DoAwakeUpdate()
    {
        base.DoAwakeUpdate();
	}

	public bool SomethingBetweenWeaponAnd(GameObject other)
	{
        if (_enemy.WallBetweenMeAnd(other))
        {
			return true;
        }
		
		// In the ground
		Vector3 shootStartPosition = RangeWeapon.GetShootStartPosition();
		// The ray runs from the shoot start position to the target point moved to that same
		// height, tested against the default, wall and static obstacle masks.
		return RayCastUtils.IsThereAnObjectBetweenTwoPos(other.transform.position.WithY(shootStartPosition.y), shootStartPosition, Globals.DefaultMask | Globals.WallMask | Globals.StaticObstacleMask);
	}

    protected override bool TargetIsAttackable(GameObject target)
    {
        return RangeWeapon.transform.GetDistanceWithSameY(target.transform) <= RangeWeapon.GetRangeModifiedValue() && !SomethingBetweenWeaponAnd(target);
    }

    protected override void Attack(GameObject _)
    {
        RangeWeapon.FastShoot();
	}
}
