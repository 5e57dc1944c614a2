// Stand-in for DOTween (Demigiant): Tween and Tweener move a value over their duration on the player loop.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// This stub has only these eases. DOTween's Ease also includes cubic, quart, expo, elastic,
    /// bounce and other curves.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    public abstract class Tween
    {
        public object target;
        public bool isIndependentUpdate;

        internal float _duration;
        internal Ease _ease = Ease.Unset;
        internal bool _active = true;
        private bool _started;
        private float _position;

        internal abstract void Startup();

        internal abstract void Apply(float t);

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        // Returns false once the tween is over (completed, failed, or its target destroyed).
        internal bool Tick(float dt)
        {
            if (!_active)
            {
                return false;
            }
            if (TargetGone)
            {
                _active = false;
                return false;
            }
            _position += dt;
            if (_position >= _duration)
            {
                Finish();
                return false;
            }
            EnsureStarted();
            Apply(Evaluate(_ease, _position / _duration));
            return true;
        }

        private void EnsureStarted()
        {
            if (!_started)
            {
                _started = true;
                Startup();
            }
        }

        private void Finish()
        {
            EnsureStarted();
            Apply(1f);
            _active = false;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease == Ease.Unset ? DOTween.defaultEaseType : ease)
            {
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                default:
                    return t;
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }

    // A tweener whose startup reads the start value and returns how to apply a progress 0..1 to the target.
    internal sealed class ValueTweener : Tweener
    {
        private readonly Func<Action<float>> _startup;
        private Action<float> _apply;

        internal ValueTweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            _duration = Math.Max(0f, duration);
            _startup = startup;
        }

        internal override void Startup()
        {
            _apply = _startup();
        }

        internal override void Apply(float t)
        {
            _apply(t);
        }
    }
}
