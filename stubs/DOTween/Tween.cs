// Stand-in for DG.Tweening.Tween (DOTween): a timeline (delay, duration, loops, ease) played on the frame loop.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float m_Duration;
        internal float m_Delay;
        internal Ease m_Ease;
        internal int m_Loops = 1;
        internal LoopType m_LoopType = LoopType.Restart;
        internal bool m_IsIndependentUpdate;
        internal bool m_IsRelative;
        internal bool m_AutoKill = true;
        internal object m_Target;
        internal Sequence m_Parent;
        internal TweenCallback m_OnComplete;

        internal bool m_Active = true;
        internal bool m_Playing = true;
        internal bool m_Started;
        internal bool m_Completed;

        // Time on this tween's own timeline, delay included.
        internal float m_Time;

        internal Tween(Ease ease)
        {
            m_Ease = ease;
        }

        // False once the tween is killed.
        public bool active => m_Active;

        // Loops -1 means infinite; inside a sequence a tween plays its loops only if they are finite.
        internal int LoopCount => m_Loops == 0 ? 1 : m_Loops;

        internal float FullDuration => LoopCount < 0 ? float.PositiveInfinity : m_Duration * LoopCount;

        internal float EndTime => m_Delay + FullDuration;

        // Captures the start values, once, when the tween first plays after its delay.
        internal abstract void Startup();

        // Sets the target to the value at the given eased fraction of a loop; incremental loops pass how many loops came before.
        internal abstract void ApplyValue(float easedFraction, int increments);

        internal bool TargetIsAlive => !(m_Target is UnityEngine.Object o) || o;

        // Moves the tween to a time of its own timeline, applies its value and fires OnComplete when it reaches its end
        // (nothing happens while its target is destroyed). Returns true when the tween has just completed.
        internal bool GoTo(float time)
        {
            if (!TargetIsAlive)
            {
                return false;
            }
            time = Math.Max(0f, Math.Min(time, EndTime));
            m_Time = time;
            if (!m_Started)
            {
                if (time < m_Delay)
                {
                    return false;
                }
                m_Started = true;
                Startup();
            }

            float position = Math.Max(0f, time - m_Delay);
            int loopIndex;
            float fraction;
            if (m_Duration <= 0f)
            {
                loopIndex = LoopCount < 0 ? 0 : LoopCount - 1;
                fraction = 1f;
            }
            else
            {
                loopIndex = (int)(position / m_Duration);
                fraction = (position - loopIndex * m_Duration) / m_Duration;
                if (LoopCount >= 0 && loopIndex >= LoopCount)
                {
                    loopIndex = LoopCount - 1;
                    fraction = 1f;
                }
            }
            bool backwards = m_LoopType == LoopType.Yoyo && loopIndex % 2 == 1;
            float t = backwards ? 1f - fraction : fraction;
            ApplyValue(EaseCurves.Evaluate(m_Ease, t), m_LoopType == LoopType.Incremental ? loopIndex : 0);

            bool complete = LoopCount >= 0 && time >= EndTime;
            if (!complete)
            {
                m_Completed = false;
                return false;
            }
            if (m_Completed)
            {
                return false;
            }
            m_Completed = true;
            Call(m_OnComplete);
            return true;
        }

        // Called by the frame loop for a playing root tween.
        internal void Advance(float deltaTime)
        {
            if (GoTo(m_Time + deltaTime))
            {
                Finish();
            }
        }

        // What a root tween does once it completed: killed if it auto-kills, otherwise paused.
        internal void Finish()
        {
            if (!m_Active)
            {
                return;
            }
            if (m_AutoKill)
            {
                KillNow();
            }
            else
            {
                m_Playing = false;
            }
        }

        internal void KillNow()
        {
            if (!m_Active)
            {
                return;
            }
            m_Active = false;
            m_Playing = false;
            TweenManager.Remove(this);
            OnKilled();
        }

        internal virtual void OnKilled()
        {
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }
}
