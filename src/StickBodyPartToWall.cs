/*
 * Pins a body part to a collision point with a locked ConfigurableJoint for a limited time and
 * registers it with the character's movement, which counts stuck parts. The joint weakens as time
 * runs out, and the sticker removes itself when the joint breaks or UnStick runs.
 */
using UnityEngine;

public class StickBodyPartToWall : MonoBehaviour
{
	Rigidbody _rigidbody;
	ConfigurableJoint _joint;
	bool _destroyed;
	float stickTime = 8f;
	CharacterMovement _movement;
	
	public static StickBodyPartToWall Setup(CharacterMovement movement, Rigidbody body, Collision collision)
	{
		// A sticker is added only while the character has fewer than two stuck parts and this body
		// has none; otherwise the result is null.
		if (movement.StickingBodyPartCount < 2 && body.gameObject.GetComponent<StickBodyPartToWall>() == null) {
			var sticker = body.gameObject.AddComponent<StickBodyPartToWall>();
			sticker.CreateJoint(movement, body, collision);
			return (sticker);
		}
		
		return (null);
	}
	
	public void CreateJoint(CharacterMovement movement, Rigidbody body, Collision collision)
	{
		_movement = movement;
		_movement.AddStickyBodyPart(this);
		
		_joint = body.gameObject.AddComponent<ConfigurableJoint>();
		
		_joint.xMotion = _joint.yMotion = _joint.zMotion = ConfigurableJointMotion.Locked;
		
		// The anchor is the first contact point in the body's local space; without a collided
		// Rigidbody the joint holds to the world.
		_joint.anchor = body.transform.InverseTransformPoint(collision.contacts[0].point);
		_joint.breakForce = 5000;
		
		if (collision.rigidbody != null) {
			_joint.connectedBody = collision.rigidbody;
		}
	}
	
	private void Update()
	{
		if (_joint != null) {
			
			// A dead character loses stick time three times as fast. Below 4 s the break force
			// falls linearly from 4000, so 2 s left gives 2000.
			stickTime -= Time.deltaTime;
			if (_movement.Health.IsAlive == false) {
				stickTime -= Time.deltaTime * 2f;
			}
			
			if (stickTime < 4f) {
				_joint.breakForce = 4000 * (stickTime / 4f);
			}
			
			if (stickTime <= 0f) {
				UnStick();
			}
		}
	}
	
	private void OnJointBreak(float breakForce)
	{
		// Unity removes a broken joint itself, so only the registration and this component need
		// cleaning up.
		if (!_destroyed) {
			_movement.RemoveStickyBodyPart(this);
			Destroy(this);
		}
	}
	
	public void UnStick()
	{
		if (!_destroyed) {
			_movement.RemoveStickyBodyPart(this);
			Destroy(_joint);
			Destroy(this);
			_destroyed = true;
		}
	}
}
