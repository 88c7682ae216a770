// Part of the DOTween stand-in: a shake, which moves a vector value through random offsets around its start and back to it.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class ShakeTweener : Tweener
    {
        // Shakes are cosmetic: they draw from their own generator and leave UnityEngine.Random to the game.
        private static readonly System.Random s_Random = new System.Random(12345);

        private readonly Func<Vector3> m_Getter;
        private readonly Action<Vector3> m_Setter;
        private readonly Vector3 m_Strength;
        private readonly int m_Vibrato;
        private readonly float m_Randomness;
        private readonly bool m_FadeOut;
        private readonly bool m_IgnoreZ;
        private readonly ShakeRandomnessMode m_Mode;
        private Vector3 m_Origin;
        private Vector3[] m_Offsets;

        public ShakeTweener(Func<Vector3> getter, Action<Vector3> setter, float duration, Vector3 strength, int vibrato,
            float randomness, bool fadeOut, bool ignoreZ, ShakeRandomnessMode mode) : base(duration)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_Strength = strength;
            m_Vibrato = vibrato;
            m_Randomness = randomness;
            m_FadeOut = fadeOut;
            m_IgnoreZ = ignoreZ;
            m_Mode = mode;
            m_Ease = Ease.Linear;
        }

        internal override void Startup()
        {
            m_Origin = m_Getter();
            int shakes = Math.Max(2, (int)Math.Round(m_Vibrato * m_Duration));
            m_Offsets = new Vector3[shakes + 1];
            // The generator's seed is fixed, so shakes started in the same order get the same
            // angles on every run; DOTween itself draws shake directions from UnityEngine.Random.
            float angle = (float)(s_Random.NextDouble() * 360.0);
            float elevation = 0f;
            for (int i = 1; i < shakes; i++)
            {
                // Each shake goes roughly the opposite way of the previous one, turned by up to the randomness.
                float turn = m_Mode == ShakeRandomnessMode.Harmonic
                    ? m_Randomness * 0.25f
                    : (float)(s_Random.NextDouble() * 2.0 - 1.0) * m_Randomness;
                angle += 180f + turn;
                if (!m_IgnoreZ)
                {
                    elevation = (float)(s_Random.NextDouble() * 2.0 - 1.0) * Math.Min(m_Randomness, 90f);
                }
                float radians = angle * Mathf.Deg2Rad;
                float elevationRadians = elevation * Mathf.Deg2Rad;
                Vector3 direction = new Vector3(
                    (float)(Math.Cos(radians) * Math.Cos(elevationRadians)),
                    (float)(Math.Sin(radians) * Math.Cos(elevationRadians)),
                    m_IgnoreZ ? 0f : (float)Math.Sin(elevationRadians));
                float remaining = 1f - (float)i / shakes;
                float amplitude = m_FadeOut ? remaining : 1f;
                if (m_Mode == ShakeRandomnessMode.Harmonic)
                {
                    amplitude *= (i % 2 == 1) ? 1f : 0.75f;
                }
                m_Offsets[i] = Vector3.Scale(direction, m_Strength) * amplitude;
            }
            m_Offsets[0] = Vector3.zero;
            m_Offsets[shakes] = Vector3.zero;
        }

        internal override void ApplyFrom()
        {
        }

        internal override void ApplyValue(float easedFraction, int increments)
        {
            int segments = m_Offsets.Length - 1;
            // Each shake gets an equal share of the time here, whereas DOTween's own shake, when
            // fading out, gives later shakes longer durations.
            float point = Mathf.Clamp01(easedFraction) * segments;
            int index = Math.Min((int)point, segments - 1);
            Vector3 offset = Vector3.LerpUnclamped(m_Offsets[index], m_Offsets[index + 1], point - index);
            m_Setter(m_Origin + offset);
        }
    }
}
