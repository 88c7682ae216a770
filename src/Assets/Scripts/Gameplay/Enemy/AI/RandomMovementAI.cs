/*
 * Wanders the enemy around its spawn position, in the sleeping state, the awake state or both. It
 * sends the enemy to random navmesh points near the spawn that a raycast from the current position
 * reaches without hitting a wall or the enemy-only layer. A new point is chosen after a random
 * delay, or on trigger contact if that is enabled, and the search is retried sooner when no point
 * is found.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomMovementAI : MovementAI
{
	[SerializeField] private bool WhenSleeping = true;
	[SerializeField] private bool WhenAwake;
	[SerializeField] private float _speed = 0.5f;
	[SerializeField] private float _timeBetweenMovementChangeMin = 2;
	[SerializeField] private float _timeBetweenMovementChangeMax = 5;
	[SerializeField][ReadOnlyField] float _nextRandomMovementTime;
	[SerializeField] [ReadOnlyField] Vector3 _spawnPosition;
	[SerializeField] private bool _movementChangeOnCollision;


	protected override void Start()
	{
		base.Start();

		_spawnPosition = transform.position;
	}

	private void ChangeMoveDirection()
	{
        // just get a position in the nav mesh, because we may hit the wall stupidly with a direction.
		var pos = NavMeshUtils.TryRandomPositionArroundUntilFoundOne(_spawnPosition, 1, 1, 10, v => !Physics.Raycast(transform.position, v - transform.position, (v-transform.position).magnitude, Globals.WallMask | (1 << Globals.OnlyEnemyTeamLayer)));

        if (pos.HasValue)
        {
            _enemy.MoveInDirectionOf(pos.Value, true);
            _nextRandomMovementTime = Time.time + Random.Range(_timeBetweenMovementChangeMin, _timeBetweenMovementChangeMax);
        }
        else
        {
            // When no reachable point is found, it retries after half the minimum delay, for
            // example after 1 s for a minimum of 2.
            _nextRandomMovementTime = Time.time + _timeBetweenMovementChangeMin * 0.5f;
        }
    }

	public void UpdateRandomMovement()
	{
		// A _speed of zero or more is pushed as a set modifier on the move speed stack and removed
		// at the end of this method, so it holds only during these calls.
		Modifiers.SetModifier<float> modifierSpeedEnemy = null;
		if (_speed >= 0)
		{
			modifierSpeedEnemy = _enemy.Movable.MoveSpeedModifierStack.AddSet(_speed);
		}

		if (Time.time > _nextRandomMovementTime)
		{
			ChangeMoveDirection();
		}

		_enemy.Rotationable.LookAt(transform.position + _enemy.GetVelocity());

		if (modifierSpeedEnemy != null)
		{
			_enemy.Movable.MoveSpeedModifierStack.Remove(modifierSpeedEnemy);
		}
	}

	protected override void DoAwakeUpdate()
	{
		base.DoAwakeUpdate();

		if (WhenAwake)
		{
			UpdateRandomMovement();
		}
	}

	protected override void DoSleepingUpdate()
	{
		base.DoSleepingUpdate();

		if (WhenSleeping)
		{
			UpdateRandomMovement();
		}
	}

	private void OnTriggerEnter(Collider collider)
	{
		if (_movementChangeOnCollision)
		{
			ChangeMoveDirection();
		}
	}

	private void OnTriggerStay(Collider collider)
	{
		OnTriggerEnter(collider);
	}
}
