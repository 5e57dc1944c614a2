/*
 * Puts a character into a seated movement state on an office chair, either the assigned one or the
 * first one found nearby.
 */
using UnityEngine;

public class StartSeated : MonoBehaviour
{
	[SerializeField] private OfficeChair _chair;
	[SerializeField] private CharacterMovementState _seatedState;
	bool _hasSeated;
	
	private void Start()
	{
		if (_chair != null) {
			GetComponent<CharacterMovement>().SittingOnChair = _chair;
			GetComponent<CharacterMovement>().PlayMovementState(_seatedState);
			_hasSeated = true;
		}
	}
	
	private void Update()
	{
		if (!_hasSeated) {
			// The probe sphere of radius 0.5 sits 1 unit up and 1.4 units along world forward from
			// the character, and it tests only ground layers. If no chair is found, the search
			// repeats next frame.
			foreach (var seat in Physics.OverlapSphere(transform.position + Vector3.up + (Vector3.forward * 0.7f * 2f), 0.5f, LayerMasks.Ground)) {
				if (seat.GetComponentInParent<OfficeChair>() != null) {
					_chair = seat.GetComponentInParent<OfficeChair>();
					break;
				}
			}
			
			if (_chair != null) {
				GetComponent<CharacterMovement>().SittingOnChair = _chair;
				GetComponent<CharacterMovement>().PlayMovementState(_seatedState);
				_hasSeated = true;
			}
		}
	}
}
