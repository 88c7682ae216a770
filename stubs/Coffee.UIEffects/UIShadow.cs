// Stand-in for Coffee.UIEffects.UIShadow (UIEffect): a shadow under a UI graphic; holds its distance and color.
using UnityEngine;

namespace Coffee.UIEffects
{
    public class UIShadow : BaseMeshEffect
    {
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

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
    }
}
