/*
 * Collectible in an elevator doorway that starts a ride when it is collected. It schedules the
 * doors to close after 1 s, moves the character into the elevator background and hands it to the
 * elevator's transition routine. ImmediatelyCollect returns false and only shows a key prompt,
 * which Update hides 0.2 s after the last such call.
 */
using UnityEngine;

public class ElevatorEnterTrigger : MonoBehaviour, ICollectible
{
    [SerializeField]
    Elevator _elevator;
    [SerializeField]
    GameObject _pressKeySign;
    float _pressKeySignTime;

    [SerializeField]
    float _elevatorBackgroundDistance = 3;

    public void Collect(CharacterMovement character)
    {
        _elevator.CloseDoors(1f);
        _elevator.ResetMaterials();

        character.CharacterPhysics.TeleportPosition(Vector3.forward * _elevatorBackgroundDistance, true);
        character.Health.RemoveEmbeddedObjects();

        character.PlayIdleState();
        character.enabled = false;
        character.CharacterPhysics.SetLegCorrection(true, transform.position.x);

        _elevator.TriggerElevatorTranstion(character, 1.2f);
        _pressKeySign.SetActive(false);
        gameObject.SetActive(false);
    }

    public bool ImmediatelyCollect()
    {
        _pressKeySign.SetActive(true);
        _pressKeySignTime = Time.time;
        return false;
    }

    void Update()
    {
        if (_pressKeySign.activeSelf && Time.time - _pressKeySignTime > 0.2f)
            _pressKeySign.SetActive(false);
    }

    public float CollectRange()
    {
        return 1.2f;
    }
}
