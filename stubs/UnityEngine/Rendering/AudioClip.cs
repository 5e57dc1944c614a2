// Stand-in for Unity's UnityEngine (AudioClip): a named placeholder sound asset (no samples).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
