// Stand-in for UnityEngine.UI.Slider (Unity UI): a value kept between minValue and maxValue (whole numbers if asked);
// changes raise onValueChanged, and moving left/right (or up/down) along its axis steps the value.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private RectTransform m_FillRect;

        [SerializeField]
        private RectTransform m_HandleRect;

        [SerializeField]
        private Direction m_Direction = Direction.LeftToRight;

        [SerializeField]
        private float m_MinValue;

        [SerializeField]
        private float m_MaxValue = 1f;

        [SerializeField]
        private bool m_WholeNumbers;

        [SerializeField]
        protected float m_Value;

        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        protected Slider()
        {
        }

        public RectTransform fillRect
        {
            get => m_FillRect;
            set => m_FillRect = value;
        }

        public RectTransform handleRect
        {
            get => m_HandleRect;
            set => m_HandleRect = value;
        }

        public Direction direction
        {
            get => m_Direction;
            set => m_Direction = value;
        }

        public float minValue
        {
            get => m_MinValue;
            set
            {
                m_MinValue = value;
                Set(m_Value, true);
            }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                m_MaxValue = value;
                Set(m_Value, true);
            }
        }

        public bool wholeNumbers
        {
            get => m_WholeNumbers;
            set
            {
                m_WholeNumbers = value;
                Set(m_Value, true);
            }
        }

        public virtual float value
        {
            get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value;
            set => Set(value, true);
        }

        public float normalizedValue
        {
            get => Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
            set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
        }

        public SliderEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        private float ClampValue(float input)
        {
            float clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            return m_WholeNumbers ? Mathf.Round(clamped) : clamped;
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(newValue);
            }
        }

        private bool IsHorizontal => m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;

        private bool IsReversed => m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;

        private float StepSize => m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f;

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }
            float step = IsReversed ? -StepSize : StepSize;
            switch (eventData.moveDir)
            {
                case MoveDirection.Left when IsHorizontal && FindSelectableOnLeft() == null:
                    Set(value - step, true);
                    break;
                case MoveDirection.Right when IsHorizontal && FindSelectableOnRight() == null:
                    Set(value + step, true);
                    break;
                case MoveDirection.Down when !IsHorizontal && FindSelectableOnDown() == null:
                    Set(value - step, true);
                    break;
                case MoveDirection.Up when !IsHorizontal && FindSelectableOnUp() == null:
                    Set(value + step, true);
                    break;
                default:
                    base.OnMove(eventData);
                    break;
            }
        }

        // Along its own axis, the slider changes value instead of moving the selection away.
        public override Selectable FindSelectableOnLeft()
        {
            return navigation.mode == Navigation.Mode.Automatic && IsHorizontal ? null : base.FindSelectableOnLeft();
        }

        public override Selectable FindSelectableOnRight()
        {
            return navigation.mode == Navigation.Mode.Automatic && IsHorizontal ? null : base.FindSelectableOnRight();
        }

        public override Selectable FindSelectableOnUp()
        {
            return navigation.mode == Navigation.Mode.Automatic && !IsHorizontal ? null : base.FindSelectableOnUp();
        }

        public override Selectable FindSelectableOnDown()
        {
            return navigation.mode == Navigation.Mode.Automatic && !IsHorizontal ? null : base.FindSelectableOnDown();
        }
    }
}
