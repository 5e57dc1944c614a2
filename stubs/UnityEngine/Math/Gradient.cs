// Stand-in for Unity's UnityEngine (Gradient): colour keys and alpha keys, blended linearly by Evaluate.
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] _colorKeys =
        {
            new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f)
        };

        private GradientAlphaKey[] _alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])_colorKeys.Clone();
            set => _colorKeys = Sorted(value);
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])_alphaKeys.Clone();
            set => _alphaKeys = Sorted(value);
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            Color c = EvaluateColor(time);
            c.a = EvaluateAlpha(time);
            return c;
        }

        private Color EvaluateColor(float time)
        {
            if (_colorKeys.Length == 0)
            {
                return Color.white;
            }
            if (time <= _colorKeys[0].time)
            {
                return _colorKeys[0].color;
            }
            for (int i = 1; i < _colorKeys.Length; i++)
            {
                if (time <= _colorKeys[i].time)
                {
                    GradientColorKey a = _colorKeys[i - 1];
                    GradientColorKey b = _colorKeys[i];
                    float span = b.time - a.time;
                    return Color.Lerp(a.color, b.color, span > 0f ? (time - a.time) / span : 1f);
                }
            }
            return _colorKeys[_colorKeys.Length - 1].color;
        }

        private float EvaluateAlpha(float time)
        {
            if (_alphaKeys.Length == 0)
            {
                return 1f;
            }
            if (time <= _alphaKeys[0].time)
            {
                return _alphaKeys[0].alpha;
            }
            for (int i = 1; i < _alphaKeys.Length; i++)
            {
                if (time <= _alphaKeys[i].time)
                {
                    GradientAlphaKey a = _alphaKeys[i - 1];
                    GradientAlphaKey b = _alphaKeys[i];
                    float span = b.time - a.time;
                    return Mathf.Lerp(a.alpha, b.alpha, span > 0f ? (time - a.time) / span : 1f);
                }
            }
            return _alphaKeys[_alphaKeys.Length - 1].alpha;
        }

        private static GradientColorKey[] Sorted(GradientColorKey[] keys)
        {
            var copy = (GradientColorKey[])(keys ?? new GradientColorKey[0]).Clone();
            Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
            return copy;
        }

        private static GradientAlphaKey[] Sorted(GradientAlphaKey[] keys)
        {
            var copy = (GradientAlphaKey[])(keys ?? new GradientAlphaKey[0]).Clone();
            Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
            return copy;
        }
    }
}
