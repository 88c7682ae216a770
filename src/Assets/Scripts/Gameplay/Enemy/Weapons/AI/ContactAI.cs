/*
 * Weapon AI for contact weapons: a target counts as attackable when it is within range and no wall
 * stands between it and the enemy, and an attack calls the weapon's FastAttack.
 */
using UnityEngine;

public class ContactAI : WeaponAI
{
	[SerializeField] [Tooltip("If null will use weapon's range")] SN<float> _range;
    private ContactWeapon ContactWeapon => (ContactWeapon)_weapon;


    protected override void DoAwakeUpdate()
    {
        base.DoAwakeUpdate();
	}

	protected override bool TargetIsAttackable(GameObject target)
    {
        bool inAttackRange = false;

        // When _range has a value, the distance is measured from the enemy; otherwise the weapon's
        // own Range is measured from the weapon's transform.
        if (_range.HasValue)
        {
            inAttackRange = _enemy.transform.GetDistanceWithSameY(target.transform) <= _range.Value;
        }
        else
        {
            inAttackRange = ContactWeapon.transform.GetDistanceWithSameY(target.transform) <= ContactWeapon.Range;
        }

        return inAttackRange && !_enemy.WallBetweenMeAnd(target);
    }

    protected override void Attack(GameObject _)
    {
        ContactWeapon.FastAttack();
    }

    private void OnDrawGizmosSelected()
    {
        if (_range.HasValue)
        {
            Gizmos.color = UnityEngine.Color.blue.CloneWithAlpha(0.25f);
            Gizmos.DrawSphere(transform.position, _range.Value); 
        }
    }
}
