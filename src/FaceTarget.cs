/*
 * Each physics step turns this object about world up toward world X signed by the character's
 * FacingDirection, covering a fraction of the remaining angle.
 */
using UnityEngine;

public class FaceTarget : MonoBehaviour
{
	public float forceM = 1f;

	[SerializeField]
	private float _strength = 10f;

	private CharacterMovement _movement;

	private void Awake()
	{
		_movement = GetComponentInParent<CharacterMovement>();
	}

	private void FixedUpdate()
	{
		float angle = Vector3.SignedAngle(transform.forward.WithY(0f), Vector3.right * _movement.FacingDirection, Vector3.up);
		// Strength 10, forceM 1 and a 0.02 s step give 0.2, so a 90° gap turns 18° now.
		transform.rotation = Quaternion.AngleAxis(angle * Mathf.Clamp01(_strength * forceM * Time.fixedDeltaTime), Vector3.up) * transform.rotation;
	}
}
