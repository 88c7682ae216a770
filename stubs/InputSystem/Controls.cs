// Stand-in for UnityEngine.InputSystem.Controls (Input System): axes, buttons, keys, sticks and 2D vectors of devices.
namespace UnityEngine.InputSystem.Controls
{
    public class AxisControl : InputControl<float>
    {
        private float _value;

        public override float ReadValue() => _value;

        public override void SetValue(float value)
        {
            _value = value;
        }
    }

    public class ButtonControl : AxisControl
    {
        /// <summary>
        /// The real ButtonControl exposes wasPressedThisFrame and wasReleasedThisFrame. This stub
        /// sets these two flags and clears them at the end of the frame, but no member reads them.
        /// </summary>
        private bool _pressedThisFrame;
        private bool _releasedThisFrame;

        public float pressPoint { get; set; } = -1f;

        public float pressPointOrDefault => pressPoint > 0f ? pressPoint : InputSystem.DefaultButtonPressPoint;

        public bool isPressed => ReadValue() >= pressPointOrDefault;

        public override void SetValue(float value)
        {
            bool was = isPressed;
            base.SetValue(value);
            if (was == isPressed)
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
            InputFrame.ResetAtEndOfFrame(() =>
            {
                _pressedThisFrame = false;
                _releasedThisFrame = false;
            });
        }
    }

    public class KeyControl : ButtonControl
    {
    }

    public class Vector2Control : InputControl<Vector2>
    {
        public Vector2Control()
        {
            x = AddChild<AxisControl>("x", "X");
            y = AddChild<AxisControl>("y", "Y");
        }

        public AxisControl x { get; }

        public AxisControl y { get; }

        public override Vector2 ReadValue() => new Vector2(x.ReadValue(), y.ReadValue());

        public override void SetValue(Vector2 value)
        {
            x.SetValue(value.x);
            y.SetValue(value.y);
        }
    }

    public class StickControl : Vector2Control
    {
        public StickControl()
        {
            up = AddChild<ButtonControl>("up", "Up");
            down = AddChild<ButtonControl>("down", "Down");
            left = AddChild<ButtonControl>("left", "Left");
            right = AddChild<ButtonControl>("right", "Right");
        }

        public ButtonControl up { get; }

        public ButtonControl down { get; }

        public ButtonControl left { get; }

        public ButtonControl right { get; }

        public override void SetValue(Vector2 value)
        {
            base.SetValue(value);
            up.SetValue(Mathf.Max(0f, value.y));
            down.SetValue(Mathf.Max(0f, -value.y));
            left.SetValue(Mathf.Max(0f, -value.x));
            right.SetValue(Mathf.Max(0f, value.x));
        }
    }

    /// <summary>
    /// The real DpadControl derives from Vector2Control and reads its vector from its four buttons.
    /// Here it is a StickControl, so the buttons follow whatever vector is set.
    /// </summary>
    public class DpadControl : StickControl
    {
    }
}
