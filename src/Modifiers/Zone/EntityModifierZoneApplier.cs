using UnityEngine;

/// <summary>
/// Use it to apply an EntiyModifier on anything alive that get catch in a zone.
/// 
/// Provide an area trigger with this script on it, a force field example, that for every alive entity it will apply a modifier on it.
/// </summary>
public class EntityModifierZoneApplier : MonoBehaviour {
  
	[SerializeField]
	private GameObject _entityModifierPrefab;

	[SerializeField]
	private float _applyRate = 1f;

	[SerializeField]
	private TriggerColliderEventCaller _triggerEvent;

	private float _time;
	private bool _applyEffects;

    void Awake() {
		_triggerEvent.OnEnter += OnEnter;
		_triggerEvent.OnStay += OnStay;

		_time = 0f;
		_applyEffects = false;
	}

	private void OnDestroy() {
        if (_triggerEvent) {
			_triggerEvent.OnEnter -= OnEnter;
			_triggerEvent.OnStay -= OnStay;
        }
	}

	private void ApplyModifierTo(GameObject gameObject) {
		// Trigger events still arrive through the event caller while this component is disabled,
		// so this check is what stops applying.
		if (!enabled) {
			return;
		}

		EntityModifier entityModifier = _entityModifierPrefab.GetComponent<EntityModifier>();
		// Stacking rules decide the outcome. A target that stays in the zone usually has its
		// existing modifier refreshed instead of receiving a new one.
		entityModifier.CloneAndInitializeOnIfPossible(gameObject);
	}

	/// <summary>
	/// The flag stays true for a single fixed step every 1 / _applyRate seconds. OnStay applies the
	/// modifier only during that step.
	/// </summary>
	void FixedUpdate() {
		_time += Time.fixedDeltaTime;
		if (_time > 1f / _applyRate) {
			_applyEffects = true;
			_time = 0f;
		} else {
			_applyEffects = false;
		}
	}

	/// <summary>
	/// Entering the zone applies at once, regardless of the rate.
	/// </summary>
	private void OnEnter(object sender, Collider e) {
		ApplyModifierTo(e.gameObject);
	}

	private void OnStay(object sender, Collider e) {
		if (!_applyEffects) {
			return;
		}
		
		ApplyModifierTo(e.gameObject);
    }
}
