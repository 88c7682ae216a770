/*
 * Base for effects attached to an entity as a child object. CloneAndInitializeOnIfPossible is
 * called on a prefab's component. It checks CanBeApplyOn and resolves conflicts with a matching
 * modifier already present. It then instantiates the prefab, parents the clone to the target at
 * the target's pose and hands over to the subclass's InternalInitializeOn.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Component that will be applied to an entity
/// </summary>
public abstract class EntityModifier : MonoBehaviour, Stats.IHaveStatsContainer {

	[SerializeField, TooltipAttribute("Stack same kind and same key")]
	private bool _canStack;

	[SerializeField]
	private string _stackKey = "";

	protected GameObject _target;

	public Stats.StatsContainer StatsContainer { get; set; }

	protected abstract void InternalInitializeOn(GameObject target);

	protected virtual void OnReapply(EntityModifier entityModifierPrefab) {}

	private void InitializeOn(GameObject target) {
		_target = target;

		transform.position = target.transform.position;
		transform.rotation = target.transform.rotation;
		transform.localScale = Vector3.one;
		// Scale is reset before parenting with world position kept, so the clone sits on the
		// target whatever the prefab's transform.
		transform.SetParent(target.transform, true);

		InternalInitializeOn(target);
	}

	protected virtual bool CanBeApplyOn(GameObject target) {
		return true;
	}

	protected virtual bool ShouldReplace(EntityModifier existingModifier) { return false; }

	public EntityModifier CloneAndInitializeOnIfPossible(GameObject target) {
		if (!CanBeApplyOn(target)) {
			return null;
		}

		if (!_canStack) {
			// The first modifier of the same concrete type and stack key on the target or its
			// children is the conflict; ShouldReplace runs on the prefab, and the existing one is
			// either destroyed or given OnReapply with no clone made.
			var existingModifier = target.GetComponentsInChildren(GetType()).Cast<EntityModifier>().FirstOrDefault(e => e._stackKey == _stackKey);
			if (existingModifier != null) {
                if (ShouldReplace(existingModifier)) {
                    GameObjectFactory.Destroy(existingModifier.gameObject);
                } else {
                    existingModifier.OnReapply(this);
                    return null;
				}
			}
		}

		Debug.Log("Add modifier (" + name + ") on " + gameObject.name);
		var clone = GameObjectFactory.Instantiate(this.gameObject);

		EntityModifier modifier = clone.GetComponent<EntityModifier>();
		modifier.InitializeOn(target);
        return modifier;
	}
}
