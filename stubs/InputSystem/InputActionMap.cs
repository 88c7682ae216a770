// Stand-in for UnityEngine.InputSystem.InputActionMap (Input System): a named set of actions, enabled together, limited to devices.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    [Serializable]
    public sealed class InputActionMap : ICloneable, IInputActionCollection2, IDisposable
    {
        [SerializeField] private string m_Name;
        [SerializeField] internal string m_Id;
        internal readonly List<InputAction> m_Actions = new List<InputAction>();
        internal InputActionAsset m_Asset;
        private ReadOnlyArray<InputDevice>? _devices;
        private InputBinding? _bindingMask;

        public InputActionMap(string name = null)
        {
            m_Name = name;
            m_Id = Guid.NewGuid().ToString();
        }

        public event Action<InputAction.CallbackContext> actionTriggered;

        public string name => m_Name;

        public Guid id => Guid.TryParse(m_Id, out Guid guid) ? guid : Guid.Empty;

        public InputActionAsset asset => m_Asset;

        public IEnumerable<InputBinding> bindings => m_Actions.SelectMany(a => a.m_Bindings);

        public ReadOnlyArray<InputControlScheme> controlSchemes => m_Asset != null ? m_Asset.controlSchemes : new ReadOnlyArray<InputControlScheme>(new InputControlScheme[0]);

        public bool enabled => m_Actions.Any(a => a.enabled);

        // The map's own devices, else the asset's; null means every device.
        public ReadOnlyArray<InputDevice>? devices
        {
            get => _devices ?? m_Asset?.devices;
            set => _devices = value;
        }

        public InputBinding? bindingMask
        {
            get => _bindingMask ?? m_Asset?.bindingMask;
            set => _bindingMask = value;
        }

        internal void AddAction(InputAction action)
        {
            if (FindAction(action.name) != null)
            {
                throw new InvalidOperationException($"Cannot add action with duplicate name '{action.name}' to set '{name}'");
            }
            action.m_ActionMap = this;
            m_Actions.Add(action);
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            if (actionNameOrId == null)
            {
                throw new ArgumentNullException(nameof(actionNameOrId));
            }
            InputAction action = null;
            if (Guid.TryParse(actionNameOrId.Trim('{', '}'), out Guid guid))
            {
                action = FindAction(guid);
            }
            action = action ?? m_Actions.FirstOrDefault(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));
            if (action == null && throwIfNotFound)
            {
                throw new ArgumentException($"No action '{actionNameOrId}' in '{this}'", nameof(actionNameOrId));
            }
            return action;
        }

        public InputAction FindAction(Guid id) => m_Actions.FirstOrDefault(a => a.id == id);

        public int FindBinding(InputBinding mask, out InputAction action)
        {
            int index = 0;
            foreach (InputAction a in m_Actions)
            {
                foreach (InputBinding binding in a.m_Bindings)
                {
                    if (binding.Matches(mask))
                    {
                        action = a;
                        return index;
                    }
                    index++;
                }
            }
            action = null;
            return -1;
        }

        public bool Contains(InputAction action) => action != null && action.m_ActionMap == this;

        public void Enable()
        {
            foreach (InputAction action in m_Actions)
            {
                action.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputAction action in m_Actions)
            {
                action.Disable();
            }
        }

        internal void RaiseActionTriggered(InputAction.CallbackContext context)
        {
            actionTriggered?.Invoke(context);
            m_Asset?.RaiseActionTriggered(context);
        }

        public InputActionMap Clone()
        {
            InputActionMap clone = new InputActionMap(m_Name) { m_Id = m_Id };
            foreach (InputAction action in m_Actions)
            {
                clone.AddAction(action.Clone());
            }
            return clone;
        }

        object ICloneable.Clone() => Clone();

        public IEnumerator<InputAction> GetEnumerator() => m_Actions.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
            Disable();
        }

        public override string ToString() => m_Asset != null ? $"{m_Asset.name}:{m_Name}" : m_Name ?? "<Unnamed Action Map>";
    }
}
