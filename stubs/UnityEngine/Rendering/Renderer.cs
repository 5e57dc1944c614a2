// Stand-in for Unity's UnityEngine (Renderer): holds its enabled flag and material; draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material _sharedMaterial;
        private bool _ownsMaterial;

        public bool enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        public Material sharedMaterial
        {
            get => _sharedMaterial;
            set
            {
                _sharedMaterial = value;
                _ownsMaterial = false;
            }
        }

        public Material material
        {
            get
            {
                if (!_ownsMaterial)
                {
                    // The copy keeps the source's name here, while Unity adds " (Instance)" to the
                    // name of the copy it makes.
                    _sharedMaterial = _sharedMaterial != null ? new Material(_sharedMaterial) : new Material((Shader)null);
                    _ownsMaterial = true;
                }
                return _sharedMaterial;
            }
            set
            {
                _sharedMaterial = value;
                _ownsMaterial = true;
            }
        }
    }
}
