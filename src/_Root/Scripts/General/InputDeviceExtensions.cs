using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem;

public static class InputDeviceExtensions
{
    public static bool IsMouseKeyboardDevice(this InputDevice device)
    {
        return device is Keyboard || device is Mouse;
    }

    public static string GetInfoString(this InputDevice device)
    {
        return $"{device.displayName} ({device.name}, id {device.deviceId}, layout {device.layout}) - {device.description}";
    }

    /// <summary>
    /// The kind of a player's devices: keyboard and mouse as soon as one of them is, else gamepad, none when there is no device.
    /// </summary>
    public static InputDeviceKind GetInputDeviceKind(this IEnumerable<InputDevice> devices)
    {
        if (!devices.Any())
        {
            return InputDeviceKind.None;
        }

        return devices.Any(d => d.IsMouseKeyboardDevice()) ? InputDeviceKind.KeyboardMouse : InputDeviceKind.Gamepad;
    }
}
