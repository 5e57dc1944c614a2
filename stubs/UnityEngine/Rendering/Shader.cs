// Stand-in for Unity's UnityEngine (Shader): a named shader for new Material(shader); Find makes one by name.
namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private Shader()
        {
        }

        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }
}
