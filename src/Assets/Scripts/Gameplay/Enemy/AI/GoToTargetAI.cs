/*
 * Chases the FindTargetAI target on each awake frame, optionally with movement prediction. It
 * stops when there is no target, or, with _restIfCantAttack on and a weapon set, while that weapon
 * cannot attack.
 */
using UnityEngine;

public class GoToTargetAI : MovementAI
{
	[SerializeField] private FindTargetAI _findTargetAI;
	[Tooltip("If you don't want to move when you can't attack")]
	[SerializeField] private bool _restIfCantAttack;
	[Tooltip("If _restIfCantAttack is set to true.")][SerializeField] private Weapon _weapon;
	[Tooltip("If true, will try to predict where the hero will go. If you go faster than the hero you may want to be that to false.")]
	[SerializeField] private bool _withMovementPrediction = true;


	protected override void Awake()
	{
		base.Awake();

		// Without a weapon the rest option has no effect, because the update check also requires
		// _weapon.
		if (_restIfCantAttack && !_weapon)
		{
			Debug.LogWarning("No weapon specify but you want to _restIfCantAttack");
		}
	}

	protected override void DoAwakeUpdate()
	{
		base.DoAwakeUpdate();

		GameObject target = _findTargetAI.Target;

		if (!target || (_restIfCantAttack && _weapon && !_weapon.CanAttack()))
		{
			_enemy.StopMoving();
		}
		else
		{
			_enemy.MoveInDirectionOf(target, false, _withMovementPrediction);
		}
	}
}
