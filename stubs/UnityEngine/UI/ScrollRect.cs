// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): scrolls its content inside the viewport. The normalized position is
// worked out from the content's and the viewport's rectangles; velocity carries the content on (inertia) and slows down;
// onValueChanged is raised in LateUpdate when the content has moved, as in Unity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;

        [SerializeField]
        private bool m_Horizontal = true;

        [SerializeField]
        private bool m_Vertical = true;

        [SerializeField]
        private MovementType m_MovementType = MovementType.Elastic;

        [SerializeField]
        private bool m_Inertia = true;

        [SerializeField]
        private float m_DecelerationRate = 0.135f;

        [SerializeField]
        private RectTransform m_Viewport;

        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        /// <summary>
        /// Nothing sets this: the stub has no velocity property and no drag or scroll handlers, so
        /// the inertia step in LateUpdate stays idle, unlike Unity, where dragging and the velocity
        /// setter move the content.
        /// </summary>
        [NonSerialized]
        private Vector2 m_Velocity;

        [NonSerialized]
        private bool m_HasPrevPosition;

        [NonSerialized]
        private Vector2 m_PrevPosition;

        protected ScrollRect()
        {
        }

        public RectTransform content
        {
            get => m_Content;
            set => m_Content = value;
        }

        public bool horizontal
        {
            get => m_Horizontal;
            set => m_Horizontal = value;
        }

        public bool vertical
        {
            get => m_Vertical;
            set => m_Vertical = value;
        }

        protected RectTransform viewRect => m_Viewport != null ? m_Viewport : (RectTransform)transform;

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get => GetNormalizedPosition(0);
            set => SetNormalizedPosition(value, 0);
        }

        public float verticalNormalizedPosition
        {
            get => GetNormalizedPosition(1);
            set => SetNormalizedPosition(value, 1);
        }

        // 0 when the content's start (left or bottom) is at the view's start, 1 when its end is at the view's end.
        private float GetNormalizedPosition(int axis)
        {
            if (!GetBounds(out Vector2 contentMin, out Vector2 contentSize, out Vector2 viewMin, out Vector2 viewSize))
            {
                return 0f;
            }
            float hidden = contentSize[axis] - viewSize[axis];
            if (hidden <= 0f)
            {
                return viewMin[axis] > contentMin[axis] ? 1f : 0f;
            }
            return (viewMin[axis] - contentMin[axis]) / hidden;
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (!GetBounds(out Vector2 contentMin, out Vector2 contentSize, out Vector2 viewMin, out Vector2 viewSize))
            {
                return;
            }
            float hidden = contentSize[axis] - viewSize[axis];
            float newMin = viewMin[axis] - value * hidden;
            float offset = newMin - contentMin[axis];
            if (Mathf.Abs(offset) <= 0.01f)
            {
                return;
            }
            Vector3 move = Vector3.zero;
            move[axis] = offset;
            MoveContentInView(move);
        }

        // The content's rectangle and the view's rectangle, in the view's space.
        private bool GetBounds(out Vector2 contentMin, out Vector2 contentSize, out Vector2 viewMin, out Vector2 viewSize)
        {
            contentMin = contentSize = viewMin = viewSize = Vector2.zero;
            if (m_Content == null)
            {
                return false;
            }
            RectTransform view = viewRect;
            Rect viewRectangle = view.rect;
            Rect contentRectangle = m_Content.rect;
            // The content rectangle is placed from its pivot alone, so content scale and rotation
            // are left out; Unity builds the bounds from the content's corners brought into the
            // view.
            Vector2 contentPivot = view.InverseTransformPoint(m_Content.position);
            contentMin = contentPivot + contentRectangle.min;
            contentSize = contentRectangle.size;
            viewMin = viewRectangle.min;
            viewSize = viewRectangle.size;
            return true;
        }

        private void MoveContentInView(Vector3 offsetInView)
        {
            RectTransform view = viewRect;
            Vector3 pivotInView = view.InverseTransformPoint(m_Content.position);
            m_Content.position = view.TransformPoint(pivotInView + offsetInView);
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null)
            {
                return;
            }
            float deltaTime = Time.unscaledDeltaTime;
            if (!m_Inertia)
            {
                m_Velocity = Vector2.zero;
            }
            else if (m_Velocity != Vector2.zero && deltaTime > 0f)
            {
                Vector2 move = m_Velocity * deltaTime;
                if (!m_Horizontal)
                {
                    move.x = 0f;
                }
                if (!m_Vertical)
                {
                    move.y = 0f;
                }
                m_Content.anchoredPosition += move;
                m_Velocity *= Mathf.Pow(m_DecelerationRate, deltaTime);
                if (m_Velocity.magnitude < 1f)
                {
                    m_Velocity = Vector2.zero;
                }
                // Elastic content is not pulled back when it passes the view's edges, as Unity
                // does with a spring; only Clamped content is corrected, and only while inertia
                // moves it.
                if (m_MovementType == MovementType.Clamped)
                {
                    ClampContent();
                }
            }
            Vector2 position = m_Content.anchoredPosition;
            if (m_HasPrevPosition && position != m_PrevPosition)
            {
                m_OnValueChanged.Invoke(normalizedPosition);
            }
            m_PrevPosition = position;
            m_HasPrevPosition = true;
        }

        // Keeps a content bigger than the view from leaving it.
        private void ClampContent()
        {
            for (int axis = 0; axis < 2; axis++)
            {
                if (!GetBounds(out Vector2 contentMin, out Vector2 contentSize, out Vector2 viewMin, out Vector2 viewSize)
                    || contentSize[axis] <= viewSize[axis])
                {
                    continue;
                }
                float normalized = GetNormalizedPosition(axis);
                if (normalized < 0f || normalized > 1f)
                {
                    SetNormalizedPosition(Mathf.Clamp01(normalized), axis);
                    m_Velocity[axis] = 0f;
                }
            }
        }
    }
}
