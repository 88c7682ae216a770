// Part of the DOTween stand-in: builds the tweeners of the shortcuts for each kind of value.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class Tweens
    {
        public static Tweener Float(object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Register(target, new ValueTweener<float>(getter, setter, endValue, duration,
                (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => a - b));
        }

        public static ValueTweener<Vector3> Vector3(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, bool snapping = false)
        {
            Action<Vector3> set = snapping ? v => setter(Snap(v)) : setter;
            return Register(target, new ValueTweener<Vector3>(getter, set, endValue, duration,
                UnityEngine.Vector3.LerpUnclamped, (a, b) => a + b, (a, b) => a - b));
        }

        public static Tweener Vector2(object target, Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration, bool snapping = false)
        {
            Action<Vector2> set = snapping ? v => setter(Snap(v)) : setter;
            return Register(target, new ValueTweener<Vector2>(getter, set, endValue, duration,
                UnityEngine.Vector2.LerpUnclamped, (a, b) => a + b, (a, b) => a - b));
        }

        public static Tweener Color(object target, Func<Color> getter, Action<Color> setter, Color endValue, float duration)
        {
            return Register(target, new ValueTweener<Color>(getter, setter, endValue, duration,
                UnityEngine.Color.LerpUnclamped, (a, b) => a + b, (a, b) => a - b));
        }

        // A rotation tween on euler angles: the fast mode takes the shortest way, the others turn through the whole angles.
        public static Tweener Rotation(object target, Func<Quaternion> getter, Action<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            ValueTweener<Vector3> tweener = Vector3(target, () => getter().eulerAngles, v => setter(Quaternion.Euler(v)), endValue, duration);
            if (mode == RotateMode.Fast)
            {
                tweener.PrepareEnd = (start, end) => new Vector3(Closest(start.x, end.x), Closest(start.y, end.y), Closest(start.z, end.z));
            }
            else if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
            {
                // Both add modes add the angles to the start euler angles in the same way. DOTween
                // turns around the world axes for one mode and the local axes for the other.
                tweener.PrepareEnd = (start, end) => start + endValue;
            }
            return tweener;
        }

        public static Tweener Shake(object target, Func<Vector3> getter, Action<Vector3> setter, float duration, Vector3 strength,
            int vibrato, float randomness, bool snapping, bool fadeOut, bool ignoreZ, ShakeRandomnessMode mode)
        {
            Action<Vector3> set = snapping ? v => setter(Snap(v)) : setter;
            return Register(target, new ShakeTweener(getter, set, duration, strength, vibrato, randomness, fadeOut, ignoreZ, mode));
        }

        // A jump is a sequence in DOTween (eased with the default ease): here a sequence holding one jump tweener.
        public static Sequence Jump(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float jumpPower,
            int numJumps, float duration, bool snapping)
        {
            Action<Vector3> set = snapping ? v => setter(Snap(v)) : setter;
            JumpTweener jump = Register(target, new JumpTweener(getter, set, endValue, jumpPower, numJumps, duration));
            Sequence sequence = DOTween.Sequence();
            sequence.m_Target = target;
            sequence.m_Ease = Ease.OutQuad;
            sequence.Insert(0f, jump);
            return sequence;
        }

        private static T Register<T>(object target, T tween) where T : Tween
        {
            tween.m_Target = target;
            return TweenManager.Add(tween);
        }

        private static float Closest(float start, float end)
        {
            float difference = end - start;
            difference -= 360f * (float)Math.Floor((difference + 180f) / 360f);
            return start + difference;
        }

        private static Vector3 Snap(Vector3 v) => new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));

        private static Vector2 Snap(Vector2 v) => new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y));
    }
}
