// Stand-in for Unity's UnityEngine (ParticleSystem): counts emitted particles and holds play state and shape; draws nothing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private Vector3 _shapeScale = Vector3.one;

        public bool isPlaying { get; private set; }
        public int particleCount { get; private set; }

        public ShapeModule shape => new ShapeModule(this);

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// The EmitParams are ignored and particleCount only grows, whereas Unity's count falls as
        /// particles die.
        /// </summary>
        public void Emit(EmitParams emitParams, int count)
        {
            particleCount += count;
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem _system;

            internal ShapeModule(ParticleSystem system)
            {
                _system = system;
            }

            public Vector3 scale
            {
                get => _system._shapeScale;
                set => _system._shapeScale = value;
            }
        }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float startSize { get; set; }
            public Vector3 startSize3D { get; set; }
            public bool applyShapeToPosition { get; set; }
        }
    }
}
