/*
 * Periodically picks the closest hero through Enemy.GetCloserHero and exposes it as Target for the
 * other AI components. Searching can be turned on separately for the sleeping and the awake state,
 * and both states share one timer.
 */
using UnityEngine;
using ModifierArgType = Modifiers.Modifier<Modifiers.Modifier<float>.Args>;
using ModifierArgCallBackType = Modifiers.ModifiresCalculators.ArgsCallBack<Modifiers.Modifier<float>.Args>;
using ModifierType = Modifiers.Modifier<float>;
using static UnityEngine.GraphicsBuffer;


public class FindTargetAI : EnemyAI
{
	// The target is public readonly, other behavior AI are waiting until the target is not null.
	public GameObject Target => _target;


	[SerializeField] [ReadOnlyField] private GameObject _target;

	[SerializeField] private bool _onSleeping;
	[SerializeField] private bool _onAwake;
	[SerializeField] private bool _canSee;
	[SerializeField] private float _timeBetweenSearch;
	private float _searchTime;


	private void OnValidate()
	{
	}

	private void FindTarget()
	{
		_searchTime += Time.deltaTime;
		// With _timeBetweenSearch at 0.5, the first search happens after 0.5 s of enabled updates;
		// at 0 or less, a search runs every frame.
		if (_searchTime >= _timeBetweenSearch)
		{
			_searchTime = 0;
			_target = _enemy.GetCloserHero(_canSee);
		}
	}

	protected override void DoSleepingUpdate()
	{
		base.DoSleepingUpdate();

		if (_onSleeping)
		{
			FindTarget();
		}
	}

	protected override void DoAwakeUpdate()
	{
		base.DoAwakeUpdate();

		if (_onAwake)
		{
			FindTarget();
		}
	}
}
