// Stand-in for UnityEngine.Gradient (Unity engine).
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] m_ColorKeys;
        private GradientAlphaKey[] m_AlphaKeys;

        // Like Unity: white, opaque, from 0 to 1.
        public Gradient()
        {
            m_ColorKeys = new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
            m_AlphaKeys = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        }

        // Getters hand out copies, as Unity does.
        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])m_ColorKeys.Clone();
            set => m_ColorKeys = value.OrderBy(k => k.time).ToArray();
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])m_AlphaKeys.Clone();
            set => m_AlphaKeys = value.OrderBy(k => k.time).ToArray();
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        // Colour and alpha are blended linearly between their own keys, and held past the end keys.
        public Color Evaluate(float time)
        {
            Color color = EvaluateColor(time);
            color.a = EvaluateAlpha(time);
            return color;
        }

        private Color EvaluateColor(float time)
        {
            if (m_ColorKeys.Length == 0) return Color.white;
            if (time <= m_ColorKeys[0].time) return m_ColorKeys[0].color;
            for (int i = 1; i < m_ColorKeys.Length; i++)
            {
                if (time <= m_ColorKeys[i].time)
                {
                    GradientColorKey a = m_ColorKeys[i - 1], b = m_ColorKeys[i];
                    float span = b.time - a.time;
                    float t = span > 0f ? (time - a.time) / span : 1f;
                    return Color.Lerp(a.color, b.color, t);
                }
            }
            return m_ColorKeys[m_ColorKeys.Length - 1].color;
        }

        private float EvaluateAlpha(float time)
        {
            if (m_AlphaKeys.Length == 0) return 1f;
            if (time <= m_AlphaKeys[0].time) return m_AlphaKeys[0].alpha;
            for (int i = 1; i < m_AlphaKeys.Length; i++)
            {
                if (time <= m_AlphaKeys[i].time)
                {
                    GradientAlphaKey a = m_AlphaKeys[i - 1], b = m_AlphaKeys[i];
                    float span = b.time - a.time;
                    float t = span > 0f ? (time - a.time) / span : 1f;
                    return Mathf.Lerp(a.alpha, b.alpha, t);
                }
            }
            return m_AlphaKeys[m_AlphaKeys.Length - 1].alpha;
        }
    }
}
