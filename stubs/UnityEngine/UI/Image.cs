// Stand-in for UnityEngine.UI.Image (Unity UI): holds its sprite and how it is drawn and filled.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        [SerializeField]
        private Sprite m_Sprite;

        [System.NonSerialized]
        private Sprite m_OverrideSprite;

        [SerializeField]
        private Type m_Type = Type.Simple;

        [SerializeField]
        private bool m_PreserveAspect;

        [SerializeField]
        private bool m_FillCenter = true;

        [SerializeField]
        private FillMethod m_FillMethod = FillMethod.Radial360;

        [SerializeField]
        private float m_FillAmount = 1f;

        [SerializeField]
        private bool m_FillClockwise = true;

        [SerializeField]
        private int m_FillOrigin;

        protected Image()
        {
        }

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        // The sprite shown: the override when there is one, else the sprite.
        public Sprite overrideSprite
        {
            get => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite;
            set => m_OverrideSprite = value;
        }

        public Type type
        {
            get => m_Type;
            set => m_Type = value;
        }

        public bool preserveAspect
        {
            get => m_PreserveAspect;
            set => m_PreserveAspect = value;
        }

        public bool fillCenter
        {
            get => m_FillCenter;
            set => m_FillCenter = value;
        }

        public FillMethod fillMethod
        {
            get => m_FillMethod;
            set => m_FillMethod = value;
        }

        // Between 0 and 1, as Unity clamps it.
        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }

        public bool fillClockwise
        {
            get => m_FillClockwise;
            set => m_FillClockwise = value;
        }

        public int fillOrigin
        {
            get => m_FillOrigin;
            set => m_FillOrigin = value;
        }
    }
}
