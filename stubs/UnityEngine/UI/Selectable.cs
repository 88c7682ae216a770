// Stand-in for UnityEngine.UI.Selectable (Unity UI): a UI element that can be selected through EventSystem.current,
// with its interactable state (and that of its CanvasGroups), colours and navigation mode.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        private static readonly List<Selectable> s_Selectables = new List<Selectable>();

        [SerializeField]
        private Navigation m_Navigation = Navigation.defaultNavigation;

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

        /// <summary>
        /// Never set to true here, since the stub handles no pointer down or up events, which Unity
        /// does.
        /// </summary>
        [NonSerialized]
        private bool m_PointerDown;

        static Selectable()
        {
            Engine.ResetDone += () => s_Selectables.Clear();
        }

        protected Selectable()
        {
        }

        /// <summary>
        /// Stored only: no neighbour lookup uses it, unlike Unity's FindSelectableOnUp and the
        /// like.
        /// </summary>
        public Navigation navigation
        {
            get => m_Navigation;
            set => m_Navigation = value;
        }

        public ColorBlock colors
        {
            get => m_Colors;
            set => m_Colors = value;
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

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            // Pointer and selection changes only set flags: no colour transition is applied to the
            // target graphic, as Unity does with colors.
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
