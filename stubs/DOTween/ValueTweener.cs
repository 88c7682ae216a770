// Part of the DOTween stand-in: a tweener of one value (float, vector, color...) read and written through a getter and a setter.
using System;

namespace DG.Tweening
{
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> m_Getter;
        private readonly Action<T> m_Setter;
        private readonly Func<T, T, float, T> m_Lerp;
        private readonly Func<T, T, T> m_Add;
        private readonly Func<T, T, T> m_Subtract;
        private T m_StartValue;
        private T m_EndValue;
        private bool m_ValuesSet;

        // Lets a tween change its end once the start is known (a rotation takes the shortest way).
        internal Func<T, T, T> PrepareEnd;

        public ValueTweener(Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, T> subtract) : base(duration)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_EndValue = endValue;
            m_Lerp = lerp;
            m_Add = add;
            m_Subtract = subtract;
        }

        internal override void Startup()
        {
            if (m_ValuesSet)
            {
                return;
            }
            m_ValuesSet = true;
            m_StartValue = m_Getter();
            if (m_IsRelative)
            {
                m_EndValue = m_Add(m_StartValue, m_EndValue);
            }
            if (PrepareEnd != null)
            {
                m_EndValue = PrepareEnd(m_StartValue, m_EndValue);
            }
        }

        internal override void ApplyFrom()
        {
            if (!TargetIsAlive)
            {
                return;
            }
            T current = m_Getter();
            T from = m_IsRelative ? m_Add(current, m_EndValue) : m_EndValue;
            m_StartValue = from;
            m_EndValue = current;
            m_ValuesSet = true;
            m_Setter(from);
        }

        internal override void ApplyValue(float easedFraction, int increments)
        {
            T start = m_StartValue;
            T end = m_EndValue;
            for (int i = 0; i < increments; i++)
            {
                T change = m_Subtract(m_EndValue, m_StartValue);
                start = m_Add(start, change);
                end = m_Add(end, change);
            }
            m_Setter(m_Lerp(start, end, easedFraction));
        }
    }
}
