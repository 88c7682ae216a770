// Stand-in for DG.Tweening.DOTweenModuleUI (DOTween's UI module): the tweens of a RectTransform, a Graphic and a CanvasGroup.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweens.Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tweens.Color(target, () => target.color, c => target.color = c, endValue, duration);
        }

        // Moves the alpha of the color alone.
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Tweens.Float(target, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vector2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);
        }

        public static Sequence DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Tweens.Jump(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, jumpPower, numJumps, duration, snapping);
        }

        // Shakes the anchored position around where it was, and brings it back there at the end.
        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full)
        {
            return Tweens.Shake(target, () => target.anchoredPosition, v => target.anchoredPosition = v, duration,
                new Vector3(strength, strength, 0f), vibrato, randomness, snapping, fadeOut, true, randomnessMode);
        }

        private static Color WithAlpha(Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }
    }
}
