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

        public static int TotalPlayingTweens()
        {
            return _tweens.FindAll(t => t._active).Count;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int killed = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                if (t._active && Equals(t.target, targetOrId))
                {
                    t.Kill(complete);
                    killed++;
                }
            }
            return killed;
        }

        public static int KillAll(bool complete = false)
        {
            int killed = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                if (t._active)
                {
                    t.Kill(complete);
                    killed++;
                }
            }
            _tweens.Clear();
            return killed;
        }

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

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t._delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t._loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t._loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
