// Stand-in for the Input System's enums (Input System): action phases and types, device changes.
namespace UnityEngine.InputSystem
{
    public enum InputActionPhase
    {
        Disabled,
        Waiting,
        Started,
        Performed,
        Canceled
    }

    public enum InputActionType
    {
        Value,
        Button,
        PassThrough
    }

    public enum InputDeviceChange
    {
        Added,
        Removed,
        Disconnected,
        Reconnected,
        Enabled,
        Disabled
    }
}
