// Part of the DOTween stand-in: the Ease functions, from a time fraction (0..1) to a value fraction.
using System;

namespace DG.Tweening
{
    internal static class EaseCurves
    {
        /// <summary>
        /// The overshoot is fixed here, while DOTween takes it from the tween's overshoot setting,
        /// which defaults to this value.
        /// </summary>
        private const float BackOvershoot = 1.70158f;
        private const float Pi = (float)Math.PI;

        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                // Flash eases are plain curves here: Flash is linear, and InFlash, OutFlash and
                // InOutFlash are the quad curves. DOTween's flash eases blink according to the
                // tween's overshoot and period settings.
                case Ease.Flash:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Pi / 2f);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Pi / 2f);
                case Ease.InOutSine:
                    return -((float)Math.Cos(Pi * t) - 1f) / 2f;
                case Ease.InQuad:
                case Ease.InFlash:
                    return In(t, 2);
                case Ease.OutQuad:
                case Ease.OutFlash:
                case Ease.Unset:
                    return Out(t, 2);
                case Ease.InOutQuad:
                case Ease.InOutFlash:
                    return InOut(t, 2);
                case Ease.InCubic:
                    return In(t, 3);
                case Ease.OutCubic:
                    return Out(t, 3);
                case Ease.InOutCubic:
                    return InOut(t, 3);
                case Ease.InQuart:
                    return In(t, 4);
                case Ease.OutQuart:
                    return Out(t, 4);
                case Ease.InOutQuart:
                    return InOut(t, 4);
                case Ease.InQuint:
                    return In(t, 5);
                case Ease.OutQuint:
                    return Out(t, 5);
                case Ease.InOutQuint:
                    return InOut(t, 5);
                case Ease.InExpo:
                    return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f)
                    {
                        return t <= 0f ? 0f : 1f;
                    }
                    return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
                case Ease.InCirc:
                    return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f
                        : ((float)Math.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
                case Ease.InElastic:
                    return 1f - OutElastic(1f - t);
                case Ease.OutElastic:
                    return OutElastic(t);
                case Ease.InOutElastic:
                    return t < 0.5f ? (1f - OutElastic(1f - 2f * t)) / 2f : (1f + OutElastic(2f * t - 1f)) / 2f;
                case Ease.InBack:
                    return (BackOvershoot + 1f) * t * t * t - BackOvershoot * t * t;
                case Ease.OutBack:
                    return 1f - Evaluate(Ease.InBack, 1f - t);
                case Ease.InOutBack:
                    return t < 0.5f ? Evaluate(Ease.InBack, 2f * t) / 2f : (1f + Evaluate(Ease.OutBack, 2f * t - 1f)) / 2f;
                case Ease.InBounce:
                    return 1f - OutBounce(1f - t);
                case Ease.OutBounce:
                    return OutBounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                case Ease.INTERNAL_Zero:
                    return t >= 1f ? 1f : 0f;
                default:
                    return t;
            }
        }

        private static float In(float t, int power) => (float)Math.Pow(t, power);

        private static float Out(float t, int power) => 1f - (float)Math.Pow(1f - t, power);

        private static float InOut(float t, int power)
        {
            return t < 0.5f
                ? (float)Math.Pow(2, power - 1) * (float)Math.Pow(t, power)
                : 1f - (float)Math.Pow(-2f * t + 2f, power) / 2f;
        }

        private static float OutElastic(float t)
        {
            if (t <= 0f || t >= 1f)
            {
                return t <= 0f ? 0f : 1f;
            }
            // The period and amplitude are fixed here, while DOTween's elastic eases read them
            // from the tween's settings.
            return (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t * 10f - 0.75f) * (2f * Pi / 3f)) + 1f;
        }

        private static float OutBounce(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
