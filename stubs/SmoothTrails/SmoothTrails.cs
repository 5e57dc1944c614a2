// Stand-in for Smooth Trails (Reachable Games): the trail component holds whether it is emitting; nothing is drawn.
using UnityEngine;

namespace ReachableGames.SmoothTrails
{
    public class SmoothTrails : MonoBehaviour
    {
        public bool emitting = true;
    }
}
