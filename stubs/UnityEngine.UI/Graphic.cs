// Stand-in for Unity UI (uGUI): Graphic and MaskableGraphic hold a colour and a material; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material _defaultGraphicMaterial;

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (_defaultGraphicMaterial == null)
                {
                    _defaultGraphicMaterial = new Material(Shader.Find("UI/Default"));
                }
                return _defaultGraphicMaterial;
            }
        }

        public virtual Material defaultMaterial => defaultGraphicMaterial;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { m_Material = value; }
        }

        /// <summary>
        /// Returns the material as it is; Unity also passes it through the object's
        /// IMaterialModifier components, such as masks.
        /// </summary>
        public virtual Material materialForRendering => material;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
