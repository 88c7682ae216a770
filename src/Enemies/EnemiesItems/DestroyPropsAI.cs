/*
 * After wake-up, each awake update deals 999 damage to every object with Health that has stayed in
 * contact with the kept collider for more than _timeBeforeDestruction seconds.
 */
using UnityEngine;

public class DestroyPropsAI : EnemyAI {

    [SerializeField] private float _timeBeforeDestruction = 5f;
	[SerializeField] private ColliderKeeper _colliderKeeper;

    protected override void OnWakeUp() {
        base.OnWakeUp();
		_colliderKeeper.SetEnabled(true);
	}

    protected override void DoAwakeUpdate() {
        base.DoAwakeUpdate();
        foreach (GameObject g in _colliderKeeper.GetGameObjectsInCollisionForMoreThan(_timeBeforeDestruction)) {
            if (g.TryGetComponent(out Health health)) {
                health.RemoveLife(this, 999f);
			}
		}
    }
}
