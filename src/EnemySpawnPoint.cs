/*
 * Registers itself with EnemySpawner on Start and exposes the Elevator assigned in the inspector.
 */
using UnityEngine;

public class EnemySpawnPoint : MonoBehaviour
{
    [SerializeField]
    private Elevator _elevator;

    public Elevator Elevator
    {
        get
        {
            return _elevator;
        }
    }

    private void Start()
    {
        SingletonBehaviour<EnemySpawner>.Instance.RegisterSpawnPoint(this);
    }
}
