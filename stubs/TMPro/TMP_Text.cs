// Stand-in for TextMesh Pro: TMP_Text holds its string, colour, font size and material; bounds are estimated from the characters.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected Material m_sharedMaterial;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public virtual Material fontSharedMaterial
        {
            get
            {
                if (m_sharedMaterial == null)
                {
                    m_sharedMaterial = new Material(Shader.Find("TextMeshPro/Distance Field"));
                }
                return m_sharedMaterial;
            }
            set { m_sharedMaterial = value; }
        }

        public override Material materialForRendering => fontSharedMaterial;

        // An em is fontSize pixels on a canvas, fontSize / 10 units in the world; a character is about half an em wide.
        public Bounds textBounds
        {
            get
            {
                string all = m_text ?? "";
                string[] lines = all.Split('\n');
                int widest = 0;
                foreach (string line in lines)
                {
                    widest = Math.Max(widest, line.Length);
                }
                float em = m_fontSize * emScale;
                float height = all.Length == 0 ? 0f : lines.Length * em;
                return new Bounds(Vector3.zero, new Vector3(widest * em * 0.5f, height, 0f));
            }
        }

        internal abstract float emScale { get; }
    }

    public class TextMeshPro : TMP_Text
    {
        internal override float emScale => 0.1f;
    }

    public class TextMeshProUGUI : TMP_Text
    {
        internal override float emScale => 1f;
    }
}
