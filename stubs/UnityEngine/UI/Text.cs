// Stand-in for UnityEngine.UI.Text (Unity UI): holds the text it shows and its size.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string m_Text = string.Empty;

        protected Text()
        {
        }

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }
    }
}
