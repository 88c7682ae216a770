// Part of the DOTween stand-in: a jump, which moves a position to its end while it hops up a number of times.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class JumpTweener : Tweener
    {
        private readonly Func<Vector3> m_Getter;
        private readonly Action<Vector3> m_Setter;
        private Vector3 m_EndValue;
        private readonly float m_JumpPower;
        private readonly int m_NumJumps;
        private Vector3 m_StartValue;

        public JumpTweener(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float jumpPower, int numJumps, float duration)
            : base(duration)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_EndValue = endValue;
            m_JumpPower = jumpPower;
            m_NumJumps = Math.Max(1, numJumps);
            m_Ease = Ease.Linear;
        }

        internal override void Startup()
        {
            m_StartValue = m_Getter();
            if (m_IsRelative)
            {
                m_EndValue += m_StartValue;
            }
        }

        internal override void ApplyFrom()
        {
        }

        internal override void ApplyValue(float easedFraction, int increments)
        {
            // The start-to-end move here is a plain linear lerp, while DOTween's own jump eases
            // its change in Y with OutQuad, so heights differ mid-jump.
            Vector3 position = Vector3.LerpUnclamped(m_StartValue, m_EndValue, easedFraction);
            float hop = easedFraction * m_NumJumps;
            hop -= (float)Math.Floor(hop);
            if (easedFraction >= 1f)
            {
                hop = 0f;
            }
            position.y += m_JumpPower * 4f * hop * (1f - hop);
            m_Setter(position);
        }
    }
}
