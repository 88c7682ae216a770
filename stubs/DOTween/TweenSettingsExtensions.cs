// Stand-in for DG.Tweening.TweenSettingsExtensions (DOTween): the chained settings of a tween and the building of sequences.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.m_Started)
            {
                t.m_Delay = delay;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (!t.m_Started)
            {
                t.m_Loops = loops < -1 ? -1 : loops;
                t.m_LoopType = loopType;
            }
            return t;
        }

        // true: the tween runs on unscaled time (it keeps playing while Time.timeScale is 0).
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.m_IsIndependentUpdate = isIndependentUpdate;
            return t;
        }

        // The end value is added to the start value captured when the tween starts.
        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (!t.m_Started)
            {
                t.m_IsRelative = true;
            }
            return t;
        }

        // The target jumps to the given value now and the tween brings it back to where it was.
        public static T From<T>(this T t) where T : Tweener
        {
            if (!t.m_Started)
            {
                t.ApplyFrom();
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (!s.m_Started)
            {
                s.Insert(s.m_Duration, t);
            }
            return s;
        }
    }
}
