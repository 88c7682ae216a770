// Stand-in for UnityEngine.UI.Selectable (Unity UI): a UI element that can be selected through EventSystem.current,
// with its interactable state (and that of its CanvasGroups), colours and navigation to its neighbours.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        private static readonly List<Selectable> s_Selectables = new List<Selectable>();

        [SerializeField]
        private Navigation m_Navigation = Navigation.defaultNavigation;

        [SerializeField]
        private Transition m_Transition = Transition.ColorTint;

        [SerializeField]
        private ColorBlock m_Colors = ColorBlock.defaultColorBlock;

        [SerializeField]
        private Graphic m_TargetGraphic;

        [SerializeField]
        private bool m_Interactable = true;

        [NonSerialized]
        private bool m_HasSelection;

        [NonSerialized]
        private bool m_PointerInside;

        [NonSerialized]
        private bool m_PointerDown;

        static Selectable()
        {
            Engine.ResetDone += () => s_Selectables.Clear();
        }

        protected Selectable()
        {
        }

        // The enabled Selectables.
        public static Selectable[] allSelectablesArray => s_Selectables.ToArray();

        public static int allSelectableCount => s_Selectables.Count;

        public Navigation navigation
        {
            get => m_Navigation;
            set => m_Navigation = value;
        }

        public Transition transition
        {
            get => m_Transition;
            set => m_Transition = value;
        }

        public ColorBlock colors
        {
            get => m_Colors;
            set => m_Colors = value;
        }

        public Graphic targetGraphic
        {
            get => m_TargetGraphic;
            set => m_TargetGraphic = value;
        }

        public Image image
        {
            get => m_TargetGraphic as Image;
            set => m_TargetGraphic = value;
        }

        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value)
                {
                    return;
                }
                m_Interactable = value;
                // A selectable that stops being interactable loses the selection.
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }

        protected bool hasSelection => m_HasSelection;

        protected bool isPointerInside => m_PointerInside;

        protected bool isPointerDown => m_PointerDown;

        // Interactable, and no parent CanvasGroup (up to one that ignores its parents) forbids it.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                    if (group.enabled && group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }
            return true;
        }

        public virtual void Select()
        {
            EventSystem eventSystem = EventSystem.current;
            if (eventSystem == null || eventSystem.alreadySelecting)
            {
                return;
            }
            eventSystem.SetSelectedGameObject(gameObject);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Selectables.Add(this);
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
            {
                m_HasSelection = true;
            }
        }

        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            m_HasSelection = false;
            m_PointerInside = false;
            m_PointerDown = false;
            base.OnDisable();
        }

        // Navigation
        public virtual Selectable FindSelectableOnLeft() => FindNeighbour(m_Navigation.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left);

        public virtual Selectable FindSelectableOnRight() => FindNeighbour(m_Navigation.selectOnRight, Navigation.Mode.Horizontal, Vector3.right);

        public virtual Selectable FindSelectableOnUp() => FindNeighbour(m_Navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up);

        public virtual Selectable FindSelectableOnDown() => FindNeighbour(m_Navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down);

        private Selectable FindNeighbour(Selectable explicitTarget, Navigation.Mode axis, Vector3 localDirection)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit)
            {
                return explicitTarget;
            }
            if ((m_Navigation.mode & axis) != 0)
            {
                return FindSelectable(transform.rotation * localDirection);
            }
            return null;
        }

        // The interactable, navigable Selectable that lies most in the direction (world space) and nearest.
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            Vector3 origin = transform.position;
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Selectable other in s_Selectables)
            {
                if (other == this || other == null || !other.IsInteractable() || other.navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }
                Vector3 toOther = other.transform.position - origin;
                float along = Vector3.Dot(dir, toOther);
                if (along <= 0f)
                {
                    continue;
                }
                float score = along / toOther.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = other;
                }
            }
            return best;
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    Navigate(eventData, FindSelectableOnLeft());
                    break;
                case MoveDirection.Right:
                    Navigate(eventData, FindSelectableOnRight());
                    break;
                case MoveDirection.Up:
                    Navigate(eventData, FindSelectableOnUp());
                    break;
                case MoveDirection.Down:
                    Navigate(eventData, FindSelectableOnDown());
                    break;
            }
        }

        private static void Navigate(AxisEventData eventData, Selectable target)
        {
            if (target != null && target.IsActive())
            {
                eventData.selectedObject = target.gameObject;
            }
        }

        // Pointer and selection events
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (IsInteractable() && m_Navigation.mode != Navigation.Mode.None && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
            m_PointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                m_PointerDown = false;
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            m_PointerInside = true;
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            m_PointerInside = false;
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            m_HasSelection = true;
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            m_HasSelection = false;
        }
    }
}
