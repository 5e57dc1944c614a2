// Stand-in for Unity's UnityEngine (MeshRenderer): a Renderer for a mesh; holds values only.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
