/*
 * Turns on a chosen component when the Enemy on the same object wakes: at once in Awake if it is
 * already awake, otherwise through its OnWakeUp event, which OnDestroy unsubscribes.
 */
using UnityEngine;

public class EnableOnEnemyWakeup : MonoBehaviour {

    [SerializeField] private MonoBehaviour _component;

    private void Awake() {
        Enemy enemy = GetComponent<Enemy>();
        if (!enemy) {
            Debug.LogError($"{gameObject.GetFullPath()} - No enemy");
            return;
        }

        if (enemy.IsAwake) {
            OnWakeUp();
        } else {
            enemy.OnWakeUp += OnWakeUp;
        }
    }

	private void OnDestroy() {
		Enemy enemy = GetComponent<Enemy>();
        if (enemy) {
            enemy.OnWakeUp -= OnWakeUp;
        }
	}

    private void OnWakeUp() {
        if (_component.enabled) {
            Debug.LogWarning($"{gameObject.GetFullPath()} - {_component.name} already enabled.");
        }
        _component.enabled = true;
    }
}
