// Stand-in for Unity's UnityEngine (ClothSkinningCoefficient): how far one cloth vertex may move.
namespace UnityEngine
{
    public struct ClothSkinningCoefficient
    {
        public float maxDistance;
    }
}
