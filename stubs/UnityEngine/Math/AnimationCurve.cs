// Stand-in for Unity's UnityEngine (AnimationCurve): keys sorted by time; Evaluate is linear between keys, clamped outside.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> _keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve()
        {
        }

        public Keyframe[] keys
        {
            get => _keys.ToArray();
            set
            {
                _keys = new List<Keyframe>(value ?? new Keyframe[0]);
                _keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public Keyframe this[int index] => _keys[index];

        public float Evaluate(float time)
        {
            if (_keys.Count == 0)
            {
                return 0f;
            }
            if (time <= _keys[0].time)
            {
                return _keys[0].value;
            }
            for (int i = 1; i < _keys.Count; i++)
            {
                Keyframe next = _keys[i];
                if (time <= next.time)
                {
                    Keyframe previous = _keys[i - 1];
                    float span = next.time - previous.time;
                    float t = span > 0f ? (time - previous.time) / span : 1f;
                    // Keyframe tangents are ignored here, unlike Unity, which interpolates between
                    // keys along a Hermite curve built from their in and out tangents.
                    return previous.value + (next.value - previous.value) * t;
                }
            }
            return _keys[_keys.Count - 1].value;
        }
    }
}
