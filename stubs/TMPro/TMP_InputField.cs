// Stand-in for TMPro.TMP_InputField (TextMeshPro): an editable text. Setting text raises onValueChanged; selecting it
// activates it; submitting an active field raises onSubmit, and leaving it (deactivation) raises onEndEdit.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SelectionEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        protected TMP_Text m_TextComponent;

        [SerializeField]
        protected Graphic m_Placeholder;

        [SerializeField]
        protected string m_Text = string.Empty;

        [SerializeField]
        private int m_CharacterLimit;

        [SerializeField]
        private bool m_ShouldActivateOnSelect = true;

        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        [SerializeField]
        private SubmitEvent m_OnSubmit = new SubmitEvent();

        [SerializeField]
        private SelectionEvent m_OnSelect = new SelectionEvent();

        [SerializeField]
        private SelectionEvent m_OnDeselect = new SelectionEvent();

        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        [NonSerialized]
        private bool m_HasFocus;

        [NonSerialized]
        private string m_OriginalText = string.Empty;

        protected TMP_InputField()
        {
        }

        public string text
        {
            get => m_Text;
            set => SetText(value, true);
        }

        public SubmitEvent onEndEdit
        {
            get => m_OnEndEdit;
            set => m_OnEndEdit = value;
        }

        public OnChangeEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        protected virtual void SetText(string value, bool sendCallback)
        {
            value ??= string.Empty;
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
            {
                value = value.Substring(0, m_CharacterLimit);
            }
            if (m_Text == value)
            {
                return;
            }
            m_Text = value;
            UpdateLabel();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        private void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                m_TextComponent.text = m_Text;
            }
            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            }
        }

        // Starts editing.
        public void ActivateInputField()
        {
            if (m_HasFocus || !IsActive() || !IsInteractable())
            {
                return;
            }
            // Editing starts at once here. TextMeshPro's field only marks itself and begins
            // editing on its next LateUpdate.
            m_HasFocus = true;
            m_OriginalText = m_Text;
        }

        // Stops editing; the edit ends with onEndEdit.
        public void DeactivateInputField(bool clearSelection = false)
        {
            // clearSelection is ignored, since this stub has no caret or selection to clear.
            if (!m_HasFocus)
            {
                return;
            }
            m_HasFocus = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            m_OnSelect.Invoke(m_Text);
            if (m_ShouldActivateOnSelect)
            {
                ActivateInputField();
            }
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
            m_OnDeselect.Invoke(m_Text);
        }

        // Submitting an active field validates it (onSubmit, then onEndEdit); submitting an inactive one activates it.
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            if (!m_HasFocus)
            {
                ActivateInputField();
                return;
            }
            m_OnSubmit.Invoke(m_Text);
            DeactivateInputField();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }
    }
}
