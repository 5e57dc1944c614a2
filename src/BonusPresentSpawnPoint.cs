/*
 * Caches the parent FloorHolder and registers itself with PresentSpawner on Start.
 */
using UnityEngine;

public class BonusPresentSpawnPoint : MonoBehaviour
{
    private FloorHolder _floorHolder;

    public FloorHolder FloorHolder
    {
        get
        {
            return _floorHolder;
        }
    }

    private void Start()
    {
        _floorHolder = GetComponentInParent<FloorHolder>();
        SingletonBehaviour<PresentSpawner>.Instance.RegisterPresentSpawnPoint(this);
    }
}
