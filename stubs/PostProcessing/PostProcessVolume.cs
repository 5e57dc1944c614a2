// Stand-in for the Post Processing Stack v2 (com.unity.postprocessing): volumes and profiles hold their values; nothing is drawn.
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessProfile : ScriptableObject
    {
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        public bool isGlobal;
        public float weight = 1f;
        private PostProcessProfile _profile;

        public PostProcessProfile profile
        {
            get { return _profile; }
            set { _profile = value; }
        }
    }
}
