// Stand-in for DOTween (Demigiant): Tween and Tweener move a value over their duration on the player loop and call back on completion.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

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

    public enum LoopType
    {
        Restart,
        Yoyo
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
        public TweenCallback onComplete;

        internal float _duration;
        internal float _delay;
        internal int _loops = 1;
        internal LoopType _loopType;
        internal Ease _ease = Ease.Unset;
        internal bool _active = true;
        private bool _started;
        private float _position;
        private int _completedLoops;

        public bool IsActive()
        {
            return _active;
        }

        public void Kill(bool complete = false)
        {
            if (!_active)
            {
                return;
            }
            if (complete)
            {
                Finish();
            }
            _active = false;
        }

        internal abstract void Startup();

        internal abstract void Apply(float t);

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        // Returns false once the tween is over (completed, killed, or its target destroyed).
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
            if (_delay > 0f)
            {
                _delay -= dt;
                if (_delay > 0f)
                {
                    return true;
                }
                dt = -_delay;
                _delay = 0f;
            }
            _position += dt;
            while (_position >= _duration)
            {
                _completedLoops++;
                if (_loops >= 0 && _completedLoops >= _loops)
                {
                    Finish();
                    _active = false;
                    return false;
                }
                if (_duration <= 0f)
                {
                    _position = 0f;
                    break;
                }
                _position -= _duration;
            }
            EnsureStarted();
            float t = _duration <= 0f ? 1f : _position / _duration;
            if (_loopType == LoopType.Yoyo && _completedLoops % 2 == 1)
            {
                t = 1f - t;
            }
            Apply(Evaluate(_ease, t));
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
            bool back = _loopType == LoopType.Yoyo && _loops > 0 && _loops % 2 == 0;
            Apply(back ? 0f : 1f);
            _active = false;
            onComplete?.Invoke();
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
