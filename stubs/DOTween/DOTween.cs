// Stand-in for DOTween (Demigiant): DOTween runs the live tweens from PlayerLoop.onUpdate (scaled or unscaled time).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        public static Ease defaultEaseType = Ease.OutQuad;

        internal static T Add<T>(T tween) where T : Tween
        {
            _tweens.Add(tween);
            PlayerLoop.onUpdate -= Update;
            PlayerLoop.onUpdate += Update;
            return tween;
        }

        private static void Update()
        {
            foreach (Tween t in _tweens.ToArray())
            {
                try
                {
                    t.Tick(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    t._active = false;
                    PlayerLoop.Report(e);
                }
            }
            _tweens.RemoveAll(t => !t._active);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t._ease = ease;
            return t;
        }
    }
}
