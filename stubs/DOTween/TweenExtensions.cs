// Stand-in for DG.Tweening.TweenExtensions (DOTween): controlling and querying a tween.
using System;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // Kills the tween (after completing it when asked): it stops where it is and can't be used again.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.m_Parent != null || !t.m_Active)
            {
                return;
            }
            if (complete)
            {
                t.Complete();
            }
            t.KillNow();
        }

        // Sends the tween to its end and calls OnComplete; a tween with infinite loops can't complete.
        public static void Complete(this Tween t)
        {
            if (t.m_Parent != null || !t.m_Active || t.LoopCount < 0)
            {
                return;
            }
            bool completed = t.GoTo(t.EndTime) || t.m_Completed;
            if (completed)
            {
                t.Finish();
            }
        }

        // Sends the tween back to its start values and pauses it.
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t.m_Parent != null || !t.m_Active)
            {
                return;
            }
            t.m_Playing = false;
            float time = includeDelay ? 0f : t.m_Delay;
            if (t.m_Started)
            {
                t.GoTo(time);
            }
            t.m_Time = time;
            t.m_Completed = false;
        }

        public static bool IsActive(this Tween t) => t.m_Active;

        public static bool IsPlaying(this Tween t) => t.m_Active && t.m_Playing;

        // The duration of one loop, or of all the loops (infinite for infinite loops).
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            return includeLoops ? t.FullDuration : t.m_Duration;
        }

        public static float Delay(this Tween t) => t.m_Delay;
    }
}
