// Stand-in for Unity's UnityEngine (QualitySettings): remembers the chosen quality level.
namespace UnityEngine
{
    public sealed class QualitySettings : Object
    {
        private static int _level;

        public static void SetQualityLevel(int index)
        {
            _level = index;
        }
    }
}
