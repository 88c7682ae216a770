// Stand-in for UnityEngine.InputSystem.InputDevice and InputDeviceDescription (Input System): a device added to the InputSystem stand-in.
using System;
using UnityEngine.InputSystem.Layouts;

namespace UnityEngine.InputSystem
{
    public class InputDevice : InputControl
    {
        public const int InvalidDeviceId = 0;

        public int deviceId { get; internal set; } = InvalidDeviceId;

        public InputDeviceDescription description { get; internal set; }

        public bool added { get; internal set; }

        public bool enabled { get; internal set; } = true;

        public virtual void MakeCurrent()
        {
        }

        internal virtual void OnRemoved()
        {
        }

        // The layouts the device answers to: its own and those of its base classes (a Mouse is a Pointer).
        internal bool IsOfLayout(string layoutName)
        {
            if (string.Equals(layout, layoutName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            for (Type type = GetType(); type != null && type != typeof(InputControl); type = type.BaseType)
            {
                if (string.Equals(type.Name, layoutName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}

namespace UnityEngine.InputSystem.Layouts
{
    [Serializable]
    public struct InputDeviceDescription : IEquatable<InputDeviceDescription>
    {
        public string interfaceName { get; set; }

        public string deviceClass { get; set; }

        public string manufacturer { get; set; }

        public string product { get; set; }

        public string serial { get; set; }

        public string version { get; set; }

        public string capabilities { get; set; }

        public bool Equals(InputDeviceDescription other)
        {
            return interfaceName == other.interfaceName && deviceClass == other.deviceClass && manufacturer == other.manufacturer
                && product == other.product && serial == other.serial && version == other.version && capabilities == other.capabilities;
        }

        public override bool Equals(object obj) => obj is InputDeviceDescription other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(interfaceName, deviceClass, manufacturer, product, serial, version);

        public override string ToString()
        {
            string name = !string.IsNullOrEmpty(product) && !string.IsNullOrEmpty(manufacturer) ? $"{manufacturer} {product}"
                : !string.IsNullOrEmpty(product) ? product : manufacturer;
            if (string.IsNullOrEmpty(name))
            {
                return string.IsNullOrEmpty(deviceClass) ? "<Empty Device Description>" : deviceClass;
            }
            return string.IsNullOrEmpty(interfaceName) ? name : $"{name} ({interfaceName})";
        }
    }
}
