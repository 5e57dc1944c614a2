// Stand-in for Unity's UnityEngine (LineRenderer): holds its colour gradient (returned and taken as copies, like Unity).
namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        private Gradient _colorGradient = new Gradient();

        public Gradient colorGradient
        {
            get => Copy(_colorGradient);
            set => _colorGradient = Copy(value ?? new Gradient());
        }

        private static Gradient Copy(Gradient source)
        {
            var copy = new Gradient();
            copy.SetKeys(source.colorKeys, source.alphaKeys);
            return copy;
        }
    }
}
