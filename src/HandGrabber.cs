/*
 * Latches a body part onto another character. TryGrab opens a search window in seconds. While it
 * lasts, each physics step checks a sphere at the centre of mass and joins the first foreign
 * rigidbody with a position-locked ConfigurableJoint. Release cancels the search and drops the
 * joint; CanBeBroken turns true once the grab is older than _unbreakableTime.
 */
using UnityEngine;

public class HandGrabber : MonoBehaviour
{
	[SerializeField]
	private float _grabRadius = 0.3f;

	[SerializeField]
	private float _unbreakableTime = 0.5f;

	private CharacterMovement _movement;

	private Rigidbody _rigidbody;

	private ConfigurableJoint _joint;

	private float _tryGrabTime;

	private float _grabbedTime;

	public bool HasGrabbed
	{
		get
		{
			return _joint != null;
		}
	}

	public bool CanBeBroken
	{
		get
		{
			return Time.time - _grabbedTime > _unbreakableTime;
		}
	}

	private void Awake()
	{
		_movement = GetComponentInParent<CharacterMovement>();
		_rigidbody = GetComponent<Rigidbody>();
	}

	public void TryGrab(float time)
	{
		_tryGrabTime = time;
	}

	public void Release()
	{
		_tryGrabTime = 0f;
		if (_joint != null)
		{
			Destroy(_joint);
			_joint = null;
		}
	}

	private void FixedUpdate()
	{
		// While a joint exists, further TryGrab calls do nothing until Release.
		if (_tryGrabTime <= 0f || HasGrabbed)
		{
			return;
		}
		_tryGrabTime -= Time.fixedDeltaTime;
		int layerMask = (_movement.Unit.Faction == FactionType.Hero) ? 1024 : 512;
		foreach (Collider collider in Physics.OverlapSphere(_rigidbody.worldCenterOfMass, _grabRadius, layerMask))
		{
			Rigidbody body = collider.GetComponentInParent<Rigidbody>();
			// Colliders of the grabber's own character are skipped, so it cannot grab itself.
			if (body != null && collider.GetComponentInParent<CharacterMovement>() != _movement)
			{
				_joint = gameObject.AddComponent<ConfigurableJoint>();
				_joint.connectedBody = body;
				_joint.xMotion = ConfigurableJointMotion.Locked;
				_joint.yMotion = ConfigurableJointMotion.Locked;
				_joint.zMotion = ConfigurableJointMotion.Locked;
				_grabbedTime = Time.time;
				_tryGrabTime = 0f;
				return;
			}
		}
	}
}
