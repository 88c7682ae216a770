// Stand-in for UnityEngine.UI.Image (Unity UI): holds its sprite and how it is drawn and filled.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private bool m_PreserveAspect;

        [SerializeField]
        private float m_FillAmount = 1f;

        protected Image()
        {
        }

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public bool preserveAspect
        {
            get => m_PreserveAspect;
            set => m_PreserveAspect = value;
        }

        // Between 0 and 1, as Unity clamps it.
        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }
}
