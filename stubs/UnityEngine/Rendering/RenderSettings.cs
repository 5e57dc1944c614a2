// Stand-in for Unity's UnityEngine (RenderSettings): holds the scene's ambient light and fog values.
namespace UnityEngine
{
    public sealed class RenderSettings : Object
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogEndDistance { get; set; } = 300f;
    }
}
