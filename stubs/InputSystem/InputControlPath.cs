// Stand-in for UnityEngine.InputSystem.InputControlPath (Input System): reads "<Layout>/control" paths, and finds the controls they name on devices.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public static class InputControlPath
    {
        public const char Separator = '/';

        [Flags]
        public enum HumanReadableStringOptions
        {
            None = 0,
            OmitDevice = 1 << 1
        }

        // "<Gamepad>/buttonSouth" reads "Button South [Gamepad]", or "Button South" when the device is omitted.
        public static string ToHumanReadableString(string path, out string deviceLayoutName, out string controlPath, HumanReadableStringOptions options = HumanReadableStringOptions.None, InputControl control = null)
        {
            deviceLayoutName = DeviceLayoutOf(path);
            controlPath = ControlPathOf(path);
            if (string.IsNullOrEmpty(path))
            {
                return "";
            }
            string shown = control != null ? control.displayName : string.Join("/", (controlPath ?? "").Split(Separator).Select(DisplayNameOf));
            if ((options & HumanReadableStringOptions.OmitDevice) != 0 || deviceLayoutName == null)
            {
                return shown;
            }
            return $"{shown} [{deviceLayoutName}]";
        }

        // The controls that the path names on the device, or none when the device is not of the path's layout.
        public static InputControl TryFindControl(InputControl root, string path)
        {
            string layout = DeviceLayoutOf(path);
            if (root?.device == null || layout == null || !root.device.IsOfLayout(layout))
            {
                return null;
            }
            string controlPath = ControlPathOf(path);
            return string.IsNullOrEmpty(controlPath) ? root.device : root.device.TryGetChildControl(controlPath);
        }

        public static bool Matches(string expected, InputControl control)
        {
            return control != null && TryFindControl(control.device, expected) == control;
        }

        internal static IEnumerable<InputControl> FindControls(IEnumerable<InputDevice> devices, string path)
        {
            foreach (InputDevice device in devices)
            {
                InputControl control = TryFindControl(device, path);
                if (control != null)
                {
                    yield return control;
                }
            }
        }

        internal static string DeviceLayoutOf(string path)
        {
            // Only paths that start with "<Layout>" name a device here. Paths that name a device
            // directly, and wildcard paths, find nothing, unlike in the real system.
            if (string.IsNullOrEmpty(path) || path[0] != '<')
            {
                return null;
            }
            int end = path.IndexOf('>');
            if (end < 0)
            {
                return null;
            }
            string layout = path.Substring(1, end - 1);
            // A usage inside the brackets is dropped, so "<Layout>{usage}" matches any device of
            // that layout. The real path also requires the device to have the usage.
            int usage = layout.IndexOf('{');
            return usage >= 0 ? layout.Substring(0, usage) : layout;
        }

        internal static string ControlPathOf(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            int slash = path.IndexOf(Separator, path.StartsWith("/") ? 1 : 0);
            return slash < 0 ? "" : path.Substring(slash + 1);
        }

        private static string DisplayNameOf(string controlName)
        {
            if (controlName.Length == 1)
            {
                return controlName.ToUpperInvariant();
            }
            return InputControl.Humanize(controlName);
        }
    }
}
