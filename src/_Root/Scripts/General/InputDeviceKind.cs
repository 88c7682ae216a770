/// <summary>
/// GetInputDeviceKind gives None without devices, KeyboardMouse if any keyboard or mouse, else
/// Gamepad.
/// </summary>
public enum InputDeviceKind
{
    None,
    KeyboardMouse,
    Gamepad
}
