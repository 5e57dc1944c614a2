// Stand-in for the A* Pathfinding Project (Aron Granberg): Path and ABPath carry a computed path's points; here always straight from start to end.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public abstract class Path
    {
        public bool error;
        public List<Vector3> vectorPath = new List<Vector3>();
        public OnPathDelegate callback;
    }

    public class ABPath : Path
    {
        public Vector3 startPoint;
        public Vector3 endPoint;

        public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            ABPath p = new ABPath();
            p.startPoint = start;
            p.endPoint = end;
            p.callback = callback;
            p.vectorPath.Add(start);
            p.vectorPath.Add(end);
            return p;
        }
    }
}
