/*
 * Each physics step turns the body a fraction t toward world up and cuts its angular velocity by
 * the same fraction; a t of 1 snaps it upright.
 */
using UnityEngine;

public class HoldUpright : MonoBehaviour
{
	public float forceM = 1f;

	[SerializeField]
	private float _strength = 10f;

	private Rigidbody _rigidbody;

	private void Awake()
	{
		_rigidbody = GetComponent<Rigidbody>();
	}

	private void FixedUpdate()
	{
		float t = Mathf.Clamp01(_strength * forceM * Time.fixedDeltaTime);
		Quaternion upright = Quaternion.FromToRotation(transform.up, Vector3.up) * transform.rotation;
		transform.rotation = Quaternion.Slerp(transform.rotation, upright, t);
		_rigidbody.angularVelocity *= 1f - t;
	}
}
