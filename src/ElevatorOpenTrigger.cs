/*
 * On collection, passes the other elevator to two calls on the first elevator, the floor setup
 * before the opening, then deactivates this trigger's GameObject.
 */
using UnityEngine;

public class ElevatorOpenTrigger : MonoBehaviour, ICollectible
{
    [SerializeField]
    Elevator _elevator;
    [SerializeField]
    Elevator _otherElevator;

    public void Collect(CharacterMovement character)
    {
        _elevator.SetFloorUpElevator(_otherElevator);
        _elevator.OpenElevatorUp(_otherElevator);
        gameObject.SetActive(false);
    }

    public bool ImmediatelyCollect()
    {
        return true;
    }

    public float CollectRange()
    {
        return 2f;
    }
}
