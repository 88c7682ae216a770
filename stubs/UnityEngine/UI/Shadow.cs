// Stand-in for UnityEngine.UI.Shadow (Unity UI): holds the shadow's colour and offset.
namespace UnityEngine.UI
{
    public class Shadow : BaseMeshEffect
    {
        [SerializeField]
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        [SerializeField]
        private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        [SerializeField]
        private bool m_UseGraphicAlpha = true;

        protected Shadow()
        {
        }

        public Color effectColor
        {
            get => m_EffectColor;
            set => m_EffectColor = value;
        }

        public Vector2 effectDistance
        {
            get => m_EffectDistance;
            set => m_EffectDistance = value;
        }

        public bool useGraphicAlpha
        {
            get => m_UseGraphicAlpha;
            set => m_UseGraphicAlpha = value;
        }
    }
}
