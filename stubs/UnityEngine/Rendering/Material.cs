// Stand-in for Unity's UnityEngine (Material): a bag of named shader colours, floats and vectors; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "Material";
        }

        public Material(Material source)
        {
            if (source == null)
            {
                return;
            }
            shader = source.shader;
            name = source.name;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
            _vectors = new Dictionary<string, Vector4>(source._vectors);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Color GetColor(string name) => _colors.TryGetValue(name, out Color c) ? c : Color.white;

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            _vectors[name] = value;
        }
    }
}
