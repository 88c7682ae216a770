/*
 * While sleeping, wakes the enemy when the FindTargetAI target is closer than _wakeUpRadius, so
 * that finder must be set to search while sleeping.
 */
using UnityEngine;

public class WakeUpIfCloseAI : EnemyAI
{
	[SerializeField] private FindTargetAI _findTargetAI;
	[SerializeField] private float _wakeUpRadius = 2;


    protected override void DoSleepingUpdate()
    {
        base.DoSleepingUpdate();

		var target = _findTargetAI.Target;

		if (target && transform.GetDistanceWithSameY(target.transform) < _wakeUpRadius)
		{
			_enemy.WakeUp();
		}
	}
}
