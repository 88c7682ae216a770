/*
 * Applies the configured GameObjectsActiver on every enable. On disable it reverts only if
 * _doRevert is set and the component is no longer active and enabled.
 */
using UnityEngine;

public class GameObjectActiverOnEnable : MonoBehaviour
{
    [SerializeField] private bool _doRevert = true;
    [SerializeField] private GameObjectsActiver _onEnable;

    private void OnEnable()
    {
        Debug.Log($"({gameObject.name}): Apply GameObjectActiver");
        _onEnable.Apply();
    }

    private void OnDisable()
    {
        if (_doRevert && !isActiveAndEnabled)
        {
            Debug.Log($"({gameObject.name}): Revert GameObjectActiver");
            _onEnable.Revert();
        }
    }
}
