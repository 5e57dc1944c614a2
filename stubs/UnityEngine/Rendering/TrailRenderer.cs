// Stand-in for Unity's UnityEngine (TrailRenderer): holds colours, width, emitting and the added points; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
        private readonly List<Vector3> _positions = new List<Vector3>();

        public bool emitting { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public int positionCount => _positions.Count;

        public void AddPosition(Vector3 position)
        {
            _positions.Add(position);
        }

        public void Clear()
        {
            _positions.Clear();
        }
    }
}
