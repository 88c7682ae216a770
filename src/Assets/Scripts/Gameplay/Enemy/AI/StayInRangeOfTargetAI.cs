/*
 * Keeps the enemy within a distance band from the FindTargetAI target. Beyond _rangeGoToTarget it
 * approaches. Inside that range, it approaches only when _goToTargetIfCantSee is set and the line
 * check reports an obstacle. Otherwise it flees at _fleeSpeedRatio when closer than _rangeFlee, or
 * stands still.
 */
using UnityEngine;

public class StayInRangeOfTargetAI : MovementAI
{
	[SerializeField] protected float _rangeFlee = 2;
	[SerializeField] protected float _rangeGoToTarget = 3;
	[Tooltip("To not have all the range enemies at the same range. Permit to avoid no collision enemy to stack. -1: no random.")]
	[SerializeField] protected float _rangeRandomizationOffset = -1;
	[SerializeField] private float _fleeSpeedRatio = 0.5f;
	[SerializeField] private FindTargetAI _findTargetAI;
	[Tooltip("If you want to check walls with weapon's shoot start position")]
	[SerializeField] protected RangeAI _rangeAIToUseToSeeIfWall;
	[Tooltip("If in attack range but there is wall between you and the hero. Do you go to target or not. (range weapons: yes, invocateur: no)")]
	[SerializeField] protected bool _goToTargetIfCantSee = true;


	protected override void Awake()
	{
		base.Awake();

		// Each range is shifted on its own by up to the offset; any offset of 0 or less turns this
		// off.
		if(_rangeRandomizationOffset > 0)
		{
			_rangeFlee += Random.Range(-_rangeRandomizationOffset, _rangeRandomizationOffset);
			_rangeGoToTarget += Random.Range(-_rangeRandomizationOffset, _rangeRandomizationOffset);
		}
	}

	protected override void DoAwakeUpdate()
	{
		base.DoAwakeUpdate();

		GameObject target = _findTargetAI.Target;

		if (!target)
		{
			_enemy.StopMoving();
		}
		else 
		{
			float distance = transform.GetDistanceWithSameY(target.transform);

			bool goToTarget = false;

			if(distance < _rangeGoToTarget)
			{
				if (!_goToTargetIfCantSee)
					goToTarget = false;
				else if(_rangeAIToUseToSeeIfWall)
					goToTarget = _rangeAIToUseToSeeIfWall.SomethingBetweenWeaponAnd(target);
				else
					goToTarget = _enemy.WallBetweenMeAnd(target);
			}
			else
			{
				goToTarget = true;
			}

			// With ranges of 2 and 3 and a clear line, the enemy approaches at a distance of 5,
			// stops at 2.5 and flees at 1.5.
			if (goToTarget)
				_enemy.MoveInDirectionOf(target, false, false);
			else if (distance < _rangeFlee)
				_enemy.MoveAwayFrom(target, false, _fleeSpeedRatio);
			else
				_enemy.StopMoving();
		}
	}
}
