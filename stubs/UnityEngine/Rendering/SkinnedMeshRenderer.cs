// Stand-in for Unity's UnityEngine (SkinnedMeshRenderer): a Renderer for a skinned mesh; holds values only.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
    }
}
