// Stand-in for Unity's UnityEngine (Texture2D): a blank 2-D texture of a given size (for Sprite.Create).
namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
    }
}
