using ModifierType = Modifiers.Modifier<float>;
using UnityEngine;

public class ExploseOnTargetAI : MovementAI
{
	[SerializeField] private FindTargetAI _findTargetAI;
	[SerializeField] private Achievements.AchievementInfo _onDashAchievement;


	protected override void DoAwakeUpdate()
	{
		base.DoAwakeUpdate();

		GameObject target = _findTargetAI.Target;

		if (!target)
		{
			return;
		}

		if (_enemy.GetComponent<Health>().IsImune)
		{
			return;
		}

		// Faces along the nav agent's velocity, i.e. its travel direction.
		_enemy.Rotationable.LookAt(transform.position + _enemy.NavMeshAgent.velocity);

		// Distance is measured on the flat plane minus the agent radius; e.g. radius 0.5 explodes
		// at a centre distance of 0.6 or less.
		float _enemyRadius = _enemy.NavMeshAgent.radius;

		// if the player walls between with him. Will force the Enemy to go around and increase the distance.
		if (transform.GetDistanceWithSameY(target.transform) - _enemyRadius <= 0.1f)
		{
			_enemy.ExplodeIfPossible();

			if (_onDashAchievement && target.TryGetComponent<Hero>(out var hero) && hero.GetDashPower().IsActive)
			{
				_onDashAchievement.Unlock();
			}
		}
	}
}
