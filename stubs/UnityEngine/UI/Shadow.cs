// Stand-in for UnityEngine.UI.Shadow (Unity UI): holds the shadow's colour and offset.
namespace UnityEngine.UI
{
    public class Shadow : BaseMeshEffect
    {
        [SerializeField]
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        protected Shadow()
        {
        }

        public Color effectColor
        {
            get => m_EffectColor;
            set => m_EffectColor = value;
        }
    }
}
