// Stand-in for Unity's UnityEngine (Space): world or local (self) coordinates for Transform.Rotate / Translate.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
