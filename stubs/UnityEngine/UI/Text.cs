// Stand-in for UnityEngine.UI.Text (Unity UI): holds the text it shows and its size.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string m_Text = string.Empty;

        [SerializeField]
        private int m_FontSize = 14;

        [SerializeField]
        private bool m_RichText = true;

        protected Text()
        {
        }

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }

        public int fontSize
        {
            get => m_FontSize;
            set => m_FontSize = value;
        }

        public bool supportRichText
        {
            get => m_RichText;
            set => m_RichText = value;
        }
    }
}
