// Part of the DOTween stand-in: the list of playing tweens, advanced on the engine's frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.Updated += Update;
            Engine.ResetDone += Clear;
        }

        public static T Add<T>(T tween) where T : Tween
        {
            s_Tweens.Add(tween);
            return tween;
        }

        public static void Remove(Tween tween) => s_Tweens.Remove(tween);

        // Every tween is dropped, without callbacks: the engine starts again.
        private static void Clear()
        {
            foreach (Tween tween in s_Tweens)
            {
                tween.m_Active = false;
                tween.m_Playing = false;
            }
            s_Tweens.Clear();
        }

        private static void Update()
        {
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (!tween.m_Active || !tween.m_Playing)
                {
                    continue;
                }
                if (!tween.TargetIsAlive)
                {
                    // DOTween's safe mode: a tween whose target was destroyed is killed.
                    tween.KillNow();
                    continue;
                }
                tween.Advance(tween.m_IsIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
    }
}
