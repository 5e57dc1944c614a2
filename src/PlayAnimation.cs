/*
 * Plays one movement state on the CharacterMovement in the first Update, so a Setup call before
 * that frame replaces the serialized state; later Setup calls have no effect.
 */
using UnityEngine;

public class PlayAnimation : MonoBehaviour
{
	[SerializeField] private CharacterMovementState _movementState;
	bool _hasPlayed;
	
	private void Start()
	{
		
	}
	
	public void Setup(CharacterMovementState movementState)
	{
		Debug.Log("Setup play state  " + (movementState.name));
		_movementState = movementState;
	}
	
	private void Update()
	{
		if (!_hasPlayed) {
			GetComponent<CharacterMovement>().PlayMovementState(_movementState);
			_hasPlayed = true;
		}
	}
}
