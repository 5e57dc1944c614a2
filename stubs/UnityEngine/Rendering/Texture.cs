// Stand-in for Unity's UnityEngine (Texture): an image's size; holds no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int height { get; set; }
    }
}
