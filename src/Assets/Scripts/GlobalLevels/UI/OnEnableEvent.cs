/*
 * Calls OnEnabling with this component each time Unity enables it; nothing happens when it has no
 * subscriber.
 */
using UnityEngine;

public class OnEnableEvent : MonoBehaviour
{
    public System.Action<OnEnableEvent> OnEnabling;

    private void OnEnable()
    {
        OnEnabling?.Invoke(this);
    }
}
