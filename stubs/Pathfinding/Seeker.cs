// Stand-in for the A* Pathfinding Project (Aron Granberg): Seeker answers a path request at once with the straight path start -> end.
using UnityEngine;

namespace Pathfinding
{
    public class Seeker : MonoBehaviour
    {
        public bool IsDone()
        {
            return true;
        }

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            ABPath p = ABPath.Construct(start, end, callback);
            p.callback?.Invoke(p);
            return p;
        }
    }
}
