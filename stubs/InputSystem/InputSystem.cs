// Stand-in for UnityEngine.InputSystem.InputSystem (Input System): the devices that a test or the start adds, their changes, and "any button pressed".
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Layouts;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        internal const float DefaultButtonPressPoint = 0.5f;

        private static readonly List<InputDevice> s_Devices = new List<InputDevice>();
        private static readonly ButtonPressObservable s_AnyButtonPress = new ButtonPressObservable();
        private static int s_NextDeviceId = 1;

        static InputSystem()
        {
            Engine.ResetDone += Reset;
        }

        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

        public static ReadOnlyArray<InputDevice> devices => s_Devices.ToArray();

        public static IObservable<InputControl> onAnyButtonPress => s_AnyButtonPress;

        // Adds a device of that layout, named as Unity names them ("Gamepad", then "Gamepad1"...), and reports it added.
        public static TDevice AddDevice<TDevice>(string name = null) where TDevice : InputDevice, new()
        {
            TDevice device = new TDevice();
            string layout = typeof(TDevice).Name;
            device.layout = layout;
            device.description = new InputDeviceDescription { deviceClass = layout, product = name ?? layout };
            device.displayName = name ?? layout;
            device.name = UniqueName(name ?? layout);
            AddDevice(device);
            return device;
        }

        public static void AddDevice(InputDevice device)
        {
            if (device.added)
            {
                return;
            }
            if (device.name == null)
            {
                device.layout = device.layout ?? device.GetType().Name;
                device.name = UniqueName(device.layout);
            }
            device.deviceId = s_NextDeviceId++;
            device.added = true;
            s_Devices.Add(device);
            device.MakeCurrent();
            onDeviceChange?.Invoke(device, InputDeviceChange.Added);
        }

        public static void EnableDevice(InputDevice device)
        {
            if (device.enabled)
            {
                return;
            }
            device.enabled = true;
            onDeviceChange?.Invoke(device, InputDeviceChange.Enabled);
        }

        public static void DisableDevice(InputDevice device, bool keepSendingEvents = false)
        {
            // keepSendingEvents is ignored here, and the device is only flagged and reported. In
            // Unity's Input System, passing true disables the device without telling the backend
            // to stop sending its events.
            if (!device.enabled)
            {
                return;
            }
            device.enabled = false;
            onDeviceChange?.Invoke(device, InputDeviceChange.Disabled);
        }

        // A button of a device went down: the observers of onAnyButtonPress are told (actions' Press does it too).
        public static void ReportButtonPress(InputControl control)
        {
            if (control?.device != null && !control.device.enabled)
            {
                return;
            }
            s_AnyButtonPress.Notify(control);
        }

        private static string UniqueName(string baseName)
        {
            string name = baseName;
            for (int i = 1; s_Devices.Any(d => string.Equals(d.name, name, StringComparison.OrdinalIgnoreCase)); i++)
            {
                name = baseName + i;
            }
            return name;
        }

        private static void Reset()
        {
            foreach (InputDevice device in s_Devices.ToArray())
            {
                s_Devices.Remove(device);
                device.added = false;
                device.OnRemoved();
            }
            onDeviceChange = null;
            s_AnyButtonPress.Clear();
        }

        private sealed class ButtonPressObservable : IObservable<InputControl>
        {
            private readonly List<IObserver<InputControl>> _observers = new List<IObserver<InputControl>>();

            public IDisposable Subscribe(IObserver<InputControl> observer)
            {
                _observers.Add(observer);
                return new Subscription(() => _observers.Remove(observer));
            }

            public void Notify(InputControl control)
            {
                foreach (IObserver<InputControl> observer in _observers.ToArray())
                {
                    observer.OnNext(control);
                }
            }

            public void Clear() => _observers.Clear();
        }

        private sealed class Subscription : IDisposable
        {
            private Action _dispose;

            public Subscription(Action dispose)
            {
                _dispose = dispose;
            }

            public void Dispose()
            {
                _dispose?.Invoke();
                _dispose = null;
            }
        }
    }
}
