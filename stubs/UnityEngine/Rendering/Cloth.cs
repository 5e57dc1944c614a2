// Stand-in for Unity's UnityEngine (Cloth): holds its per-vertex coefficients (copied in and out, like Unity); simulates nothing.
namespace UnityEngine
{
    public class Cloth : Component
    {
        private ClothSkinningCoefficient[] _coefficients = new ClothSkinningCoefficient[0];

        public ClothSkinningCoefficient[] coefficients
        {
            get => (ClothSkinningCoefficient[])_coefficients.Clone();
            set => _coefficients = (ClothSkinningCoefficient[])(value ?? new ClothSkinningCoefficient[0]).Clone();
        }
    }
}
