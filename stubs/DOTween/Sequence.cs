// Stand-in for DG.Tweening.Sequence (DOTween): a tween that plays nested tweens at their places on its own timeline.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private readonly List<(float start, Tween tween)> m_Items = new List<(float, Tween)>();
        private float m_LastPosition;

        internal Sequence() : base(Ease.Linear)
        {
        }

        // Nests a tween at a time of this sequence: from then on the sequence alone plays it.
        internal void Insert(float start, Tween tween)
        {
            // Such tweens (null, killed, already nested, or the sequence itself) are skipped here
            // without a message, whereas DOTween logs an error for an invalid tween added to a
            // sequence.
            if (tween == null || !tween.m_Active || tween.m_Parent != null || tween == this)
            {
                return;
            }
            TweenManager.Remove(tween);
            tween.m_Parent = this;
            tween.m_Playing = false;
            m_Items.Add((start, tween));
            float span = tween.m_Delay + (tween.LoopCount < 0 ? tween.m_Duration : tween.FullDuration);
            m_Duration = Math.Max(m_Duration, start + span);
        }

        internal override void Startup()
        {
        }

        internal override void ApplyValue(float easedFraction, int increments)
        {
            float position = easedFraction * m_Duration;
            bool backwards = position < m_LastPosition;
            m_LastPosition = position;
            if (backwards)
            {
                for (int i = m_Items.Count - 1; i >= 0; i--)
                {
                    MoveItem(m_Items[i], position);
                }
            }
            else
            {
                foreach (var item in m_Items.ToArray())
                {
                    MoveItem(item, position);
                }
            }
        }

        private static void MoveItem((float start, Tween tween) item, float position)
        {
            if (!item.tween.m_Active)
            {
                return;
            }
            float time = position - item.start;
            if (time < 0f && !item.tween.m_Started)
            {
                return;
            }
            item.tween.GoTo(time);
        }

        internal override void OnKilled()
        {
            foreach (var item in m_Items)
            {
                item.tween.m_Active = false;
            }
        }
    }
}
