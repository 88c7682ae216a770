/*
 * Keeps the target between _rangeMin and _rangeMax and lobs a parabolic projectile at it once per
 * attack period. Between attacks the enemy backs away. When the period is over, it backs off if
 * too close, approaches if too far, and otherwise fires the animation trigger. The projectile is
 * spawned from the animation's key-time callback, which also ends the throwing state, so until
 * then the enemy stands still facing the target.
 */
using UnityEngine;

public class ParabolicShooterAI : EnemyAI
{
	[SerializeField] private float _attackSpeed = 1;
	[SerializeField] private float _timeToHit = 1;
	[SerializeField] private GameObject _parabolicProjectilePrefab;
	[SerializeField] private float _rangeMax = 4;
	[SerializeField] private float _rangeMin = 2;
	[SerializeField] private FindTargetAI _targetFinder;
	[Header("Animations")]
	[SerializeField] AnimationStateEventManager _animationStateEventManager;
	[SerializeField] private string _animationTriggerName;
	[Tooltip("If the enemy is throwing a projectile he has on himself")]
	[SerializeField] GameObject _inactiveProjectileDisplay;
	[SerializeField] GameObject _activeProjectileDisplay;
	private float _time;
	private bool _isThrowing;


	protected override void Awake()
	{
		base.Awake();

		_animationStateEventManager.RegisterKeyTime(_animationTriggerName, OnThrow);

		// Starts 0.5 s short of the period, so the first throw is possible after 0.5 s of awake
		// updates whatever _attackSpeed is; with an attack speed of 1, the timer starts at 0.5.
		_time = (1f / _attackSpeed) - 0.5f;
		_isThrowing = false;
	}

	protected override void DoAwakeUpdate()
	{
		base.DoAwakeUpdate();

		GameObject target = _targetFinder.Target;

		if (target == null)
			return;

		if (_isThrowing)
		{
			_enemy.StopMoving();
			_enemy.Rotationable.LookAt(target.transform.position);
		}
		else
		{
			_time += Time.deltaTime;

			if (_time < 1f / _attackSpeed)
			{
				_enemy.MoveAwayFrom(target);
                _enemy.LookAtWalkingDirection();
			}
			else
			{
				float distance = (transform.position - target.transform.position).magnitude;

				if (distance <= _rangeMin)
				{
					_enemy.MoveAwayFrom(target);
                    _enemy.LookAtWalkingDirection();
				}
				else if (distance >= _rangeMax)
				{
					_enemy.MoveInDirectionOf(target, withMovementPrediction: true);
                    _enemy.LookAtWalkingDirection();
				}
				else
				{
					_time = 0;
					_enemy.GetAnimator().SetTrigger(_animationTriggerName);
					_isThrowing = true;

					if (_inactiveProjectileDisplay)
						_inactiveProjectileDisplay.gameObject.SetActive(false);
					if (_activeProjectileDisplay)
						_activeProjectileDisplay.gameObject.SetActive(true);
				}
			}
		}
	}

	private void OnThrow(string animationTriggerName)
	{
		_isThrowing = false;
		GameObject target = _targetFinder.Target;

		ParabolicProjectile parabolicProjectile =
		GameObjectFactory.Instantiate(_parabolicProjectilePrefab, transform.position, transform.rotation, Globals.Instance.CurrentLevel.NoRoomParent)
			.GetComponent<ParabolicProjectile>();
		parabolicProjectile.Initialize(target.transform.position, _timeToHit);

		if (_activeProjectileDisplay)
		{
			_activeProjectileDisplay.gameObject.SetActive(false);
		}

		if (_inactiveProjectileDisplay)
		{
			// Shows the held projectile again after a quarter of the attack period, which is 0.25
			// s at an attack speed of 1.
			CoroutineUtils.StartCoroutineDoAfterXSec(this, (1f / _attackSpeed) * 0.25f,
				() =>
				{
					_inactiveProjectileDisplay.gameObject.SetActive(true);
				});
		}
	}
}
