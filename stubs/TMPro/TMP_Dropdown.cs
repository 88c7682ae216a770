// Stand-in for TMPro.TMP_Dropdown (TextMeshPro): a list of options and the chosen one; choosing raises onValueChanged and
// the caption text shows the chosen option. No list of items is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField]
            private string m_Text;

            [SerializeField]
            private Sprite m_Image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get => m_Text;
                set => m_Text = value;
            }

            public Sprite image
            {
                get => m_Image;
                set => m_Image = value;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField]
        private TMP_Text m_CaptionText;

        [SerializeField]
        private Image m_CaptionImage;

        [SerializeField]
        private Graphic m_Placeholder;

        [SerializeField]
        private int m_Value;

        [SerializeField]
        private List<OptionData> m_Options = new List<OptionData>();

        [SerializeField]
        private DropdownEvent m_OnValueChanged = new DropdownEvent();

        [NonSerialized]
        private bool m_Expanded;

        protected TMP_Dropdown()
        {
        }

        public List<OptionData> options
        {
            get => m_Options;
            set
            {
                m_Options = value;
                RefreshShownValue();
            }
        }

        public DropdownEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public int value
        {
            get => m_Value;
            set => Set(value, true);
        }

        private void Set(int input, bool sendCallback)
        {
            // Returns early in every case here. Unity's TMP_Dropdown skips an unchanged value or
            // an empty option list only while the application is playing.
            if (input == m_Value || m_Options.Count == 0)
            {
                return;
            }
            m_Value = Mathf.Clamp(input, m_Placeholder != null ? -1 : 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            OptionData data = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
            if (m_CaptionText != null)
            {
                m_CaptionText.text = data?.text ?? string.Empty;
            }
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data?.image;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = m_Options.Count == 0 || m_Value == -1;
            }
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = m_Placeholder != null ? -1 : 0;
            RefreshShownValue();
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }

        public void Show()
        {
            // Only the expanded flag is set here. Unity's Show also builds a blocker and a list
            // object from the template, and does nothing while a list is already open.
            if (IsActive() && IsInteractable())
            {
                m_Expanded = true;
            }
        }

        public void Hide()
        {
            m_Expanded = false;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Show();
        }

        protected override void OnDisable()
        {
            Hide();
            base.OnDisable();
        }
    }
}
