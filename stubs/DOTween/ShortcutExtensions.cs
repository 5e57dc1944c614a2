// Stand-in for DOTween (Demigiant): the DO* shortcuts the game calls on Transform and Light.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () =>
            {
                float from = target.localPosition.x;
                return t =>
                {
                    Vector3 p = target.localPosition;
                    p.x = Snap(from + (endValue - from) * t, snapping);
                    target.localPosition = p;
                };
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, () =>
            {
                float from = target.localPosition.y;
                return t =>
                {
                    Vector3 p = target.localPosition;
                    p.y = Snap(from + (endValue - from) * t, snapping);
                    target.localPosition = p;
                };
            });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Make(target, duration, () =>
            {
                Quaternion from = target.localRotation;
                Vector3 fromEuler = target.localEulerAngles;
                switch (mode)
                {
                    case RotateMode.FastBeyond360:
                        return t => target.localEulerAngles = fromEuler + (endValue - fromEuler) * t;
                    case RotateMode.LocalAxisAdd:
                        return t => target.localRotation = from * Quaternion.Euler(endValue * t);
                    case RotateMode.WorldAxisAdd:
                        return t => target.localRotation = Quaternion.Euler(endValue * t) * from;
                    default:
                        Quaternion to = Quaternion.Euler(endValue);
                        return t => target.localRotation = Quaternion.SlerpUnclamped(from, to, t);
                }
            });
        }

        // Shakes the scale by punch, back and forth vibrato times with decreasing strength, ending where it started.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Tweener tween = Make(target, duration, () =>
            {
                Vector3 from = target.localScale;
                float halfWaves = Math.Max(1, vibrato);
                return t =>
                {
                    if (t >= 1f)
                    {
                        target.localScale = from;
                        return;
                    }
                    float wave = (float)Math.Sin(t * halfWaves * Math.PI);
                    if (wave < 0f)
                    {
                        wave *= Mathf.Clamp01(elasticity);
                    }
                    target.localScale = from + punch * (wave * (1f - t));
                };
            });
            return tween.SetEase(Ease.Linear);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return t => target.localScale = from + (endValue - from) * t;
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float from = target.localScale.x;
                return t =>
                {
                    Vector3 s = target.localScale;
                    s.x = from + (endValue - from) * t;
                    target.localScale = s;
                };
            });
        }

        public static Tweener DOColor(this Light target, Color endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Color from = target.color;
                return t => target.color = from + (endValue - from) * t;
            });
        }

        private static Tweener Make(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            return DOTween.Add(new ValueTweener(target, duration, startup));
        }

        private static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }
    }
}
