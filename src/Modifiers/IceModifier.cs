/*
 * Slows a target that has a Movable for a limited time. On initialization it multiplies the
 * target's move speed through a ModifiersKeeper, using the boss ratio and duration when the target
 * has a Boss. Once the duration elapses it destroys itself, and OnDestroy then clears what the
 * keeper created. Reapplying resets the timer.
 */
using Modifiers;
using UnityEngine;

public class IceModifier : EntityModifier {

	[SerializeField]
	private float _slowRatio = 0.5f;
	[SerializeField]
	private float _slowRatioOnBoss = 0.1f;
	[SerializeField]
	private float _duration = 1f;
	[SerializeField]
	private float _durationOnBoss = 0.9f;

	private Modifiers.ModifiersKeeper _modifiersKeeper;

	private float _realDuraction;
	private float _aliveTime;

	protected override void InternalInitializeOn(GameObject target) {
		Movable movable = target.GetComponent<Movable>();

		if (!movable) {
			// Without a Movable the modifier object removes itself at once.
			GameObjectFactory.Destroy(gameObject);
			return;
		}

		bool isBoss = target.TryGetComponent<Boss>(out Boss _);
		float slowRatio = isBoss ? _slowRatioOnBoss : _slowRatio;

		_modifiersKeeper = new Modifiers.ModifiersKeeper();
		movable.MoveSpeedModifierStack.AddMultiply(slowRatio, modifiersKeeper: _modifiersKeeper);

		_realDuraction = isBoss ? _durationOnBoss : _duration;
		_aliveTime = 0;
	}

	private void OnDestroy() {
		if (_modifiersKeeper != null) {
			_modifiersKeeper.ClearAllInstantiated();
		}
	}

	private void Update() {
		_aliveTime += Time.deltaTime;
		if (_aliveTime > _realDuraction) {
			GameObjectFactory.Destroy(gameObject);
		}
	}

    protected override bool ShouldReplace(EntityModifier existingModifier) {
		IceModifier existingIceModifier = (IceModifier)existingModifier;
		// Replacement happens when the existing modifier's configured _slowRatio exceeds this
		// one's; the boss ratio plays no part in the comparison.
		return existingIceModifier._slowRatio > _slowRatio;
    }

    protected override void OnReapply(EntityModifier entityModifierPrefab) {
		base.OnReapply(entityModifierPrefab);
		_aliveTime = 0f;
	}

	protected override bool CanBeApplyOn(GameObject target) {
		return base.CanBeApplyOn(target) && target.GetComponent<Movable>() != null;
	}
}
