// Stand-in for UnityEngine.InputSystem.InputAction (Input System): a test or the start drives an action with Perform/Cancel/Press/Release;
// while enabled it takes the value, changes phase and raises started/performed/canceled as the real one does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    [Serializable]
    public sealed class InputAction : ICloneable, IDisposable
    {
        public struct CallbackContext
        {
            /// <summary>
            /// The real context also offers ReadValue&lt;TValue&gt;, ReadValueAsObject and started,
            /// performed and canceled flags. This one keeps the value only for ToString.
            /// </summary>
            private readonly object _value;

            internal CallbackContext(InputAction action, InputControl control, InputActionPhase phase, object value, double time, double startTime)
            {
                this.action = action;
                this.control = control;
                this.phase = phase;
                _value = value;
                this.time = time;
                this.startTime = startTime;
            }

            public InputAction action { get; }

            public InputControl control { get; }

            public InputActionPhase phase { get; }

            public double time { get; }

            public double startTime { get; }

            public override string ToString() => $"{{ action={action} phase={phase} time={time} control={control} value={_value} }}";
        }

        [SerializeField] private string m_Name;
        [SerializeField] private InputActionType m_Type;
        [SerializeField] private string m_ExpectedControlType;
        [SerializeField] internal string m_Id;
        /// <summary>
        /// Processors and interactions are only stored here. Unlike in the real action, none of
        /// them shapes the value or the phase changes.
        /// </summary>
        [SerializeField] private string m_Processors;
        [SerializeField] private string m_Interactions;
        internal readonly List<InputBinding> m_Bindings = new List<InputBinding>();
        internal InputActionMap m_ActionMap;

        private bool _enabled;
        private object _value;
        private InputControl _activeControl;
        private double _startTime;
        /// <summary>
        /// The real action has WasPressedThisFrame, WasReleasedThisFrame and WasPerformedThisFrame.
        /// This stub sets these flags and clears them at the end of the frame, but exposes no
        /// method that reads them.
        /// </summary>
        private bool _pressedThisFrame;
        private bool _releasedThisFrame;
        private bool _performedThisFrame;

        public InputAction()
        {
            m_Id = Guid.NewGuid().ToString();
        }

        public InputAction(string name = null, InputActionType type = default, string binding = null, string interactions = null, string processors = null, string expectedControlType = null)
            : this()
        {
            m_Name = name;
            m_Type = type;
            m_Interactions = interactions;
            m_Processors = processors;
            m_ExpectedControlType = expectedControlType;
            if (binding != null)
            {
                AddBinding(new InputBinding(binding, name));
            }
        }

        public event Action<CallbackContext> started;

        public event Action<CallbackContext> performed;

        public event Action<CallbackContext> canceled;

        public string name => m_Name;

        public Guid id => Guid.TryParse(m_Id, out Guid guid) ? guid : Guid.Empty;

        public InputActionMap actionMap => m_ActionMap;

        public ReadOnlyArray<InputBinding> bindings => m_Bindings.ToArray();

        public InputBinding? bindingMask { get; set; }

        // The controls of the usable devices that the bindings name.
        public ReadOnlyArray<InputControl> controls
        {
            get
            {
                InputDevice[] devices = UsableDevices().ToArray();
                return ActiveBindings().Where(b => !b.isComposite)
                    .SelectMany(b => InputControlPath.FindControls(devices, b.effectivePath))
                    .Distinct()
                    .ToArray();
            }
        }

        public bool enabled => _enabled;

        public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;

        public void Enable()
        {
            if (_enabled)
            {
                return;
            }
            _enabled = true;
            phase = InputActionPhase.Waiting;
        }

        // Disabling cancels what is in progress, as the real one does.
        public void Disable()
        {
            if (!_enabled)
            {
                return;
            }
            if (IsInProgress())
            {
                CancelFrom(_activeControl);
            }
            _enabled = false;
            _value = null;
            phase = InputActionPhase.Disabled;
        }

        public TValue ReadValue<TValue>() where TValue : struct => InputValue.Read<TValue>(_value, $"action '{this}'");

        public bool IsPressed() => _enabled && InputValue.Magnitude(_value) >= InputSystem.DefaultButtonPressPoint;

        public bool IsInProgress() => phase == InputActionPhase.Started || phase == InputActionPhase.Performed;

        // Driving the action (for tests and the start). The control is the one that acted; by default, a control
        // of the first usable device that a binding names (or that device).

        // The action is performed with the value; it is started first if it was waiting (not for pass-through actions).
        // A value action given its default value (zero) is canceled instead, as the real one is when the control goes back to rest.
        public void Perform(object value, InputControl control = null)
        {
            // Callbacks run at once, inside this call. The real action raises them while the input
            // system processes an update.
            if (!Accepts(ref control))
            {
                return;
            }
            if (m_Type == InputActionType.Value && InputValue.Magnitude(value) == 0f)
            {
                CancelFrom(control);
                return;
            }
            SetValue(value, control);
            if (phase == InputActionPhase.Waiting && m_Type != InputActionType.PassThrough)
            {
                _startTime = Time.realtimeSinceStartup;
                phase = InputActionPhase.Started;
                Raise(started);
            }
            if (!_enabled)
            {
                return;
            }
            if (phase == InputActionPhase.Waiting)
            {
                _startTime = Time.realtimeSinceStartup;
            }
            phase = InputActionPhase.Performed;
            _performedThisFrame = true;
            InputFrame.ResetAtEndOfFrame(ResetFrameFlags);
            Raise(performed);
        }

        // The action goes back to waiting with its default value; canceled is raised if it was in progress.
        public void Cancel(InputControl control = null)
        {
            if (Accepts(ref control))
            {
                CancelFrom(control);
            }
        }

        private void CancelFrom(InputControl control)
        {
            bool wasInProgress = IsInProgress();
            SetValue(null, control ?? _activeControl);
            if (!wasInProgress)
            {
                return;
            }
            phase = InputActionPhase.Canceled;
            Raise(canceled);
            if (_enabled)
            {
                phase = InputActionPhase.Waiting;
            }
        }

        // The button behind the action goes down: the action is performed with 1, and onAnyButtonPress is told.
        public void Press(InputControl control = null)
        {
            if (!Accepts(ref control))
            {
                return;
            }
            Perform(1f, control);
            if (control is Controls.ButtonControl button)
            {
                button.SetValue(1f);
            }
            InputSystem.ReportButtonPress(control);
        }

        // The button behind the action goes up: the action is canceled.
        public void Release(InputControl control = null)
        {
            if (!Accepts(ref control))
            {
                return;
            }
            if (control is Controls.ButtonControl button)
            {
                button.SetValue(0f);
            }
            Cancel(control);
        }

        private bool Accepts(ref InputControl control)
        {
            if (!_enabled)
            {
                return false;
            }
            List<InputDevice> devices = UsableDevices().ToList();
            if (control == null)
            {
                control = DefaultControl(devices);
                return true;
            }
            return control.device == null || devices.Contains(control.device);
        }

        private InputControl DefaultControl(List<InputDevice> devices)
        {
            foreach (InputBinding binding in ActiveBindings())
            {
                InputControl control = InputControlPath.FindControls(devices, binding.effectivePath).FirstOrDefault();
                if (control != null)
                {
                    return control;
                }
            }
            return devices.FirstOrDefault();
        }

        // The added, enabled devices, limited to the map's (or asset's) devices when those are set.
        internal IEnumerable<InputDevice> UsableDevices()
        {
            ReadOnlyArray<InputDevice>? restriction = m_ActionMap?.devices;
            IEnumerable<InputDevice> devices = restriction.HasValue ? restriction.Value : InputSystem.devices;
            return devices.Where(d => d != null && d.added && d.enabled);
        }

        internal IEnumerable<InputBinding> ActiveBindings()
        {
            InputBinding? mask = bindingMask ?? m_ActionMap?.bindingMask;
            return m_Bindings.Where(b => !mask.HasValue || b.isComposite || b.Matches(mask.Value));
        }

        internal void AddBinding(InputBinding binding)
        {
            binding.action = binding.action ?? m_Name;
            m_Bindings.Add(binding);
        }

        private void SetValue(object value, InputControl control)
        {
            bool wasPressed = IsPressed();
            _value = value;
            _activeControl = control;
            bool isPressed = IsPressed();
            if (wasPressed == isPressed)
            {
                return;
            }
            if (isPressed)
            {
                _pressedThisFrame = true;
            }
            else
            {
                _releasedThisFrame = true;
            }
            InputFrame.ResetAtEndOfFrame(ResetFrameFlags);
        }

        private void ResetFrameFlags()
        {
            _pressedThisFrame = false;
            _releasedThisFrame = false;
            _performedThisFrame = false;
        }

        private void Raise(Action<CallbackContext> handlers)
        {
            CallbackContext context = new CallbackContext(this, _activeControl, phase, _value, Time.realtimeSinceStartup, _startTime);
            if (handlers != null)
            {
                foreach (Action<CallbackContext> handler in handlers.GetInvocationList().Cast<Action<CallbackContext>>())
                {
                    try
                    {
                        handler(context);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            m_ActionMap?.RaiseActionTriggered(context);
        }

        public InputAction Clone()
        {
            InputAction clone = new InputAction(m_Name, m_Type, null, m_Interactions, m_Processors, m_ExpectedControlType);
            clone.m_Id = m_Id;
            clone.m_Bindings.AddRange(m_Bindings);
            return clone;
        }

        object ICloneable.Clone() => Clone();

        public void Dispose()
        {
            Disable();
        }

        public override string ToString() => m_ActionMap != null ? $"{m_ActionMap.name}/{m_Name}" : m_Name ?? "<Unnamed>";
    }
}
