// Stand-in for Coffee.UIEffects.UITransitionEffect (UIEffect): a show/hide transition of a UI graphic; holds its factor.
using UnityEngine;

namespace Coffee.UIEffects
{
    public class UITransitionEffect : BaseMeshEffect
    {
        [SerializeField] private float m_EffectFactor = 1f;
        [SerializeField] private EffectPlayer m_Player = new EffectPlayer();

        // 0 = hidden, 1 = shown.
        public float effectFactor
        {
            get => m_EffectFactor;
            set => m_EffectFactor = Mathf.Clamp01(value);
        }

        public EffectPlayer effectPlayer => m_Player;
    }
}
