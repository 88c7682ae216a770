/*
 * Wakes every current invocation of the invocator when this enemy wakes, and wakes each new one as
 * it spawns if this enemy is already awake; each invocation needs an Enemy component.
 */
using UnityEngine;

public class WakeUpInvocationsWhenWakeupAI:EnemyAI
{
	[SerializeField] private Invocator _invocator;


	protected override void Awake()
	{
		base.Awake();

		_invocator.OnInvoke += OnInvoke;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (_invocator)
		{
			_invocator.OnInvoke -= OnInvoke;
		}
	}

	private void OnInvoke(GameObject obj)
	{
		if (_enemy.IsAwake)
		{
			obj.GetComponent<Enemy>().WakeUp();
		}
	}

	protected override void OnWakeUp()
	{
		base.OnWakeUp();

		foreach (var invocation in _invocator.Invocations)
		{
			invocation.GetComponent<Enemy>().WakeUp();
		}
	}
}
