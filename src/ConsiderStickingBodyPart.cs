/*
 * When a hit on ground-layer geometry is fast enough, the body part sticks to it with probability
 * _stickiness (0 to 1) through StickBodyPartToWall. GuaranteeSticking sets it to 1.
 * BecomeLessSticky lowers it by a rate scaled by frame time, with a floor of 0.
 */
using UnityEngine;

public class ConsiderStickingBodyPart : MonoBehaviour
{
	[SerializeField]
	private float _stickiness;

	[SerializeField]
	private float _minImpactSpeed = 2f;

	private CharacterMovement _movement;

	private Rigidbody _rigidbody;

	private void Awake()
	{
		_movement = GetComponentInParent<CharacterMovement>();
		_rigidbody = GetComponent<Rigidbody>();
	}

	public void GuaranteeSticking()
	{
		_stickiness = 1f;
	}

	public void BecomeLessSticky(float reduceSpeed)
	{
		_stickiness = Mathf.Max(0f, _stickiness - reduceSpeed * Time.deltaTime);
	}

	private void OnCollisionEnter(Collision collision)
	{
		// Requires at least one contact, since the collision is passed on to Setup.
		if (_stickiness > 0f && ((1 << collision.gameObject.layer) & LayerMasks.Ground) != 0 && collision.relativeVelocity.magnitude >= _minImpactSpeed && collision.contacts.Length != 0 && Random.value < _stickiness)
		{
			StickBodyPartToWall.Setup(_movement, _rigidbody, collision);
		}
	}
}
