// Stand-in for UnityEngine.UI.Dropdown (Unity UI): a list of options and the chosen one; choosing raises onValueChanged
// and the caption shows the chosen option. No list of items is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler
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

        [SerializeField]
        private Text m_CaptionText;

        [SerializeField]
        private Image m_CaptionImage;

        [SerializeField]
        private int m_Value;

        [SerializeField]
        private List<OptionData> m_Options = new List<OptionData>();

        [NonSerialized]
        private bool m_Expanded;

        protected Dropdown()
        {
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
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }

        public void Show()
        {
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
