/*
 * Pushes a rigidbody up when a downward ray from its centre of mass hits within _height + offset,
 * never slowing an upward velocity it already has.
 */
using UnityEngine;

public class MaintainHeight : MonoBehaviour
{
	public float offset;

	[SerializeField]
	private float _height = 0.65f;

	[SerializeField]
	private float _strength = 10f;

	private Rigidbody _rigidbody;

	private void Awake()
	{
		_rigidbody = GetComponent<Rigidbody>();
	}

	private void FixedUpdate()
	{
		float height = _height + offset;
		RaycastHit hit;
		if (Physics.Raycast(_rigidbody.worldCenterOfMass, Vector3.down, out hit, height, LayerMasks.Ground | 32768))
		{
			// A 0.65 height, a hit at 0.45 and strength 10 give at least 2 units/s upward.
			_rigidbody.velocity = _rigidbody.velocity.WithY(Mathf.Max(_rigidbody.velocity.y, (height - hit.distance) * _strength));
		}
	}
}
