// Stand-in for SSSAO (Simple Screen Space Ambient Occlusion): the camera effect holds its settings; nothing is drawn.
using UnityEngine;

namespace SSSAO
{
    public class SimpleScreenSpaceAmbientOcclusion : MonoBehaviour
    {
        public float m_OcclusionIntensity = 1f;
        public float m_OcclusionExponent = 1f;
        public float m_OcclusionBias;
        public float m_OcclusionOffset;
        public float m_BleedingIntensity;
    }
}
