// Stand-in for Unity (animation): Animator remembers the played state and fires its clip's events on time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public string stringParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
    }

    public class Animator : Behaviour
    {
        static readonly List<Animator> _animators = new List<Animator>();
        readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        readonly List<AnimationEvent> _scheduled = new List<AnimationEvent>();
        int _playCount;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        // Host: the state last played, and the time spent in it (seconds, animator speed applied).
        public string CurrentState { get; private set; }
        public float CurrentStateTime { get; private set; }

        internal override void OnComponentAdded()
        {
            _animators.Add(this);
        }

        internal override void OnComponentDestroyed()
        {
            _animators.Remove(this);
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        /// <summary>
        /// The layer is ignored, and the state is the controller clip whose name equals stateName;
        /// in Unity a state has its own name and is looked up on the given layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            _playCount++;
            CurrentState = stateName;
            _scheduled.Clear();
            AnimationClip clip = FindClip(stateName);
            float start = 0f;
            if (clip != null)
            {
                if (!float.IsNegativeInfinity(normalizedTime))
                {
                    start = normalizedTime * clip.length;
                }
                foreach (AnimationEvent e in clip.events ?? new AnimationEvent[0])
                {
                    if (e != null && e.time >= start)
                    {
                        _scheduled.Add(e);
                    }
                }
                _scheduled.Sort((a, b) => a.time.CompareTo(b.time));
            }
            CurrentStateTime = start;
        }

        AnimationClip FindClip(string stateName)
        {
            AnimationClip[] clips = runtimeAnimatorController?.animationClips;
            if (clips == null)
            {
                return null;
            }
            foreach (AnimationClip clip in clips)
            {
                if (clip && clip.name == stateName)
                {
                    return clip;
                }
            }
            return null;
        }

        internal static void TickAll(float deltaTime)
        {
            if (_animators.Count == 0)
            {
                return;
            }
            foreach (Animator a in _animators.ToArray())
            {
                if (!a._destroyed && a._live)
                {
                    a.Tick(deltaTime);
                }
            }
        }

        /// <summary>
        /// Each scheduled event fires at most once per Play, and the time keeps running past the
        /// clip's end; in Unity a looping clip fires its events again on each loop.
        /// </summary>
        void Tick(float deltaTime)
        {
            CurrentStateTime += deltaTime * speed;
            int play = _playCount;
            while (_scheduled.Count > 0 && _scheduled[0].time <= CurrentStateTime + 1e-5f)
            {
                AnimationEvent e = _scheduled[0];
                _scheduled.RemoveAt(0);
                Fire(e);
                if (play != _playCount || _destroyed || !_live)
                {
                    return;
                }
            }
        }

        void Fire(AnimationEvent e)
        {
            if (string.IsNullOrEmpty(e.functionName))
            {
                return;
            }
            foreach (Component c in _gameObject._components.ToArray())
            {
                if (c is MonoBehaviour mb && mb._enabled && !mb._destroyed)
                {
                    SendEvent(mb, e);
                }
            }
        }

        /// <summary>
        /// If no method matches, nothing happens here; Unity logs an error that the AnimationEvent
        /// has no receiver.
        /// </summary>
        static void SendEvent(MonoBehaviour mb, AnimationEvent e)
        {
            MethodInfo[] methods = Messages.Find(mb.GetType(), e.functionName);
            MethodInfo noArgs = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    noArgs = noArgs ?? m;
                    continue;
                }
                if (TryArgument(ps[0].ParameterType, e, out object arg))
                {
                    Messages.Invoke(m, mb, new[] { arg });
                    return;
                }
            }
            if (noArgs != null)
            {
                Messages.Invoke(noArgs, mb, null);
            }
        }

        static bool TryArgument(Type type, AnimationEvent e, out object arg)
        {
            arg = null;
            if (type == typeof(AnimationEvent))
            {
                arg = e;
            }
            else if (typeof(Object).IsAssignableFrom(type))
            {
                if (e.objectReferenceParameter is null || type.IsInstanceOfType(e.objectReferenceParameter))
                {
                    arg = e.objectReferenceParameter;
                }
                else
                {
                    return false;
                }
            }
            else if (type == typeof(float))
            {
                arg = e.floatParameter;
            }
            else if (type == typeof(int))
            {
                arg = e.intParameter;
            }
            else if (type.IsEnum)
            {
                arg = Enum.ToObject(type, e.intParameter);
            }
            else if (type == typeof(string))
            {
                arg = e.stringParameter;
            }
            else if (type == typeof(bool))
            {
                arg = e.intParameter != 0;
            }
            else
            {
                return false;
            }
            return true;
        }
    }
}
