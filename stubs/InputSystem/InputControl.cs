// Stand-in for UnityEngine.InputSystem.InputControl (Input System): a named control of a device, holding the value a test sets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine.InputSystem
{
    public abstract class InputControl
    {
        internal readonly List<InputControl> m_Children = new List<InputControl>();
        private string _displayName;

        public string name { get; internal set; }

        public string layout { get; internal set; }

        public string displayName
        {
            get => _displayName ?? Humanize(name);
            internal set => _displayName = value;
        }

        public InputControl parent { get; private set; }

        public InputDevice device => this as InputDevice ?? parent?.device;

        public string path => parent == null ? "/" + name : parent.path + "/" + name;

        /// <summary>
        /// Only plain names split by slashes are matched here, ignoring case. The real method also
        /// accepts wildcards, usages and layouts in the parts of the path.
        /// </summary>
        public InputControl TryGetChildControl(string path)
        {
            InputControl control = this;
            foreach (string part in path.Split('/').Where(p => p.Length > 0))
            {
                control = control.m_Children.FirstOrDefault(c => string.Equals(c.name, part, StringComparison.OrdinalIgnoreCase));
                if (control == null)
                {
                    return null;
                }
            }
            return control;
        }

        internal TControl AddChild<TControl>(string childName, string childDisplayName = null) where TControl : InputControl, new()
        {
            TControl child = new TControl { name = childName, parent = this };
            // The layout comes from the class name with "Control" removed, so AxisControl gives
            // "Axis". Layouts are not looked up from registered ones as the real system does.
            child.layout = child.layout ?? typeof(TControl).Name.Replace("Control", "");
            if (childDisplayName != null)
            {
                child._displayName = childDisplayName;
            }
            m_Children.Add(child);
            return child;
        }

        // "leftShoulder" reads "Left Shoulder", as layouts name their controls.
        internal static string Humanize(string controlName)
        {
            if (string.IsNullOrEmpty(controlName))
            {
                return controlName;
            }
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < controlName.Length; i++)
            {
                char c = controlName[i];
                if (i == 0)
                {
                    result.Append(char.ToUpperInvariant(c));
                }
                else if (char.IsUpper(c) || (char.IsDigit(c) && !char.IsDigit(controlName[i - 1])))
                {
                    result.Append(' ').Append(c);
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        public override string ToString() => $"{layout}:{path}";
    }

    public abstract class InputControl<TValue> : InputControl where TValue : struct
    {
        public TValue value => ReadValue();

        public abstract TValue ReadValue();

        // Sets the control's value, as the device's state would (for tests and the start).
        public abstract void SetValue(TValue value);
    }
}
