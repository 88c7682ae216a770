/*
 * Deals damage over time to a target with Health for _duration seconds, then destroys itself. Each
 * hit is reported to the target's ProjectileImpactHandler when it has one. Reapplying restarts the
 * duration without resetting the damage timer.
 */
using UnityEngine;

public class PoisonModifier : EntityModifier {


	[SerializeField]
	private float _damagePerSecond = 1f;
	[SerializeField]
	private float _damageRate = 1f;
	[SerializeField]
	private float _duration = 5f;

	public float DamagePerSecond => _damagePerSecond;
	public float DamageRate => _damageRate;
	public float Duration => _duration;

	private Health _targetHealth;
	private ProjectileImpactHandler _targetImpactHandler;

	private float _time;
	private float _aliveTime;

	protected override void InternalInitializeOn(GameObject target) {

		_time = 0;
		_aliveTime = 0;

		_targetHealth = target.GetComponent<Health>();
		_targetImpactHandler = target.GetComponent<ProjectileImpactHandler>();
	}

	private void Update() {
		_time += Time.deltaTime;

		// Damage lands once elapsed time passes 1/_damageRate and equals elapsed time times
		// _damagePerSecond, e.g. rate 2 and 4 per second deal about 2 every half second; the
		// amount actually removed goes to the impact handler.
		if (_time > 1f / _damageRate) {


			float amountRemoved = _targetHealth.RemoveLife(this, _time * _damagePerSecond);

			if (_targetImpactHandler) {
				_targetImpactHandler.OnContact(gameObject, transform.position, amountRemoved);
			}

			_time = 0f;
		}

		_aliveTime += Time.deltaTime;
		if (_aliveTime > _duration) {
			GameObjectFactory.Destroy(gameObject);
		}
	}

    protected override bool ShouldReplace(EntityModifier existingModifier) {
		PoisonModifier existingPoinModifer = (PoisonModifier)existingModifier;
		// The poison with the higher damage per second replaces the existing one.
		return this.DamagePerSecond > existingPoinModifer.DamagePerSecond;
    }

    protected override void OnReapply(EntityModifier entityModifierPrefab) {
		base.OnReapply(entityModifierPrefab);
		_aliveTime = 0;
	}

	protected override bool CanBeApplyOn(GameObject target) {
		Health _targetHealth;
		// Targets need a Health that is not immune and must not be on the destructible props
		// layer.
		return base.CanBeApplyOn(target) && target.TryGetComponent(out _targetHealth) && !_targetHealth.IsImune && target.layer != Globals.DestructiblePropsLayer;
	}

	public void SetDamagePerSeconds(float damagePerSecond) {
		_damagePerSecond = damagePerSecond;
	}
}
