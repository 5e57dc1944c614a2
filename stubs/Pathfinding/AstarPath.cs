// Stand-in for the A* Pathfinding Project (Aron Granberg): AstarPath is the scene's path service; there are no graphs, so Scan does nothing.
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    private void Awake()
    {
        active = this;
    }

    private void OnDestroy()
    {
        if (active == this)
        {
            active = null;
        }
    }

    public void Scan()
    {
    }
}
