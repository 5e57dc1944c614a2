/*
 * For _time seconds after TurnOn, each frame probes a small sphere near the torso for ladder
 * colliders. If one is found and the character is not already climbing, it plays _climbLadderState
 * and hands it the Ladder. A successful start zeroes the counter, which ends the window early.
 */
using UnityEngine;

public class GuaranteeClimbingLadder : MonoBehaviour
{
	[SerializeField]
	private CharacterMovementState _climbLadderState;

	[SerializeField]
	private float _time = 1f;

	private CharacterMovement _movement;

	private float _counter;

	private void Awake()
	{
		_movement = GetComponent<CharacterMovement>();
	}

	public void TurnOn()
	{
		_counter = _time;
	}

	private void Update()
	{
		if (_counter <= 0f)
		{
			return;
		}
		_counter -= Time.deltaTime;
		Collider[] ladderColliders = Physics.OverlapSphere(_movement.Torso.worldCenterOfMass.WithZ(0.6f), 0.4f, 16384);
		if (ladderColliders.Length != 0 && !_movement.IsClimbingLadder())
		{
			Ladder ladder = ladderColliders[0].GetComponentInParent<Ladder>();
			if (ladder != null && _movement.PlayMovementState(_climbLadderState, true))
			{
				_movement.CurrentMovementState.SetLadder(_movement, ladder);
				// Zeroing the counter stops further probes until TurnOn is called again.
				_counter = 0f;
			}
		}
	}
}
