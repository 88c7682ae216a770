/*
 * Keeps an awake enemy from staying stuck forever by timing how long it stays near one spot.
 * Update measures distance from a saved reference position and adds frame time while the enemy
 * stays close. After the first threshold it tries once to clear nearby props. After the second it
 * kills the enemy. Moving far enough, or taking damage, resets the timer.
 */
using UnityEngine;

public class AutoDestroyIfStuck : MonoBehaviour {

	[SerializeField] private float _timeBeforeDestroyProps = 6f;
	[SerializeField] private float _timeBeforeDestroyIfStuck = 10f;
	[SerializeField] private float _distanceThatResetTime = 0.5f;

	private Enemy _enemy;
    /// <summary>
    /// Reference position. It is set lazily on the first awake frame and only replaced when the
    /// enemy moves more than _distanceThatResetTime from it, so slow creeping still counts as
    /// stuck.
    /// </summary>
    private Vector3? _previousPosition;
    private float _time;
    private bool _triedToDestroyProps;

    private void Awake() {
		_enemy = GetComponent<Enemy>();
		_previousPosition = null;
        _triedToDestroyProps = false;
        _enemy.Health.OnLifeRemoved += OnLifeRemoved;
	}

    private void OnDestroy() {
        if (_enemy && _enemy.Health) {
            _enemy.Health.OnLifeRemoved -= OnLifeRemoved;
        }
    }

    /// <summary>
    /// Any damage means the enemy is still in a fight, so the stuck timer starts over.
    /// </summary>
    private void OnLifeRemoved(Health health, Health.TakeDamageEventArgs a) {
        _time = 0f;
    }

    private void Update() {
        if (!_enemy) {
            Destroy(this);
            return;
        }
        if (!_enemy.IsAwake) {
            return;
        }
        if (_previousPosition == null) {
            _previousPosition = transform.position;
        }

        Vector3 previousPos = transform.position;
        // With the defaults, staying within 0.5 units for more than 6 s clears props once. Staying
        // for more than 10 s kills the enemy. Moving away re-arms the prop clearing for the next
        // stuck period.
        if ((_previousPosition.Value - transform.position).magnitude > _distanceThatResetTime) {

            _time = 0f;
            _previousPosition = previousPos;
            _triedToDestroyProps = false;
        }
        else {
            _time += Time.deltaTime;

            if (_time > _timeBeforeDestroyProps && !_triedToDestroyProps) {
                _triedToDestroyProps = true;

                DestroyAnyProps();
            }

            if (_time > _timeBeforeDestroyIfStuck) {
                AutoDestroy();
            }
        }
    }

	private void DestroyAnyProps() {
        // Searches a 1-unit sphere on the default and destructible-prop layers. Objects with
        // Health take 999 damage, and all others are destroyed outright.
        foreach (Collider c in Physics.OverlapSphere(transform.position, 1f, Globals.DefaultMask | Globals.DestructiblePropsMask)) {
            Debug.LogWarning($"{gameObject.GetFullPath()} - Try to autodestroy {c.gameObject.GetFullPath()} to unstuck.");
            if (c.TryGetComponent(out Health h)) {
                h.RemoveLife(999f);
            } else {
                GameObjectFactory.Destroy(c.gameObject);
            }
		}
    }

    private void AutoDestroy() {
		Debug.LogWarning($"{name}: AutoDestroyIfStuck - Kill gameobject cause I can get to the hero. Blocked in room: '{Globals.Instance.GetRoomTransformAtPosition(transform.position).name}' at position: {transform.position}");
        // Goes through Health rather than destroying the object, so the normal death events still
        // run.
        _enemy.Health.RemoveLife(9999f);
	}
}
