/*
 * Drives a character through a scripted launch. EnterState turns off gravity, gives the torso an
 * upward speed and locks Z. RunState lifts the body until it passes startAdjustingHeight, then
 * loosens the joints and frees its constraints once, and hovers it. While hovering, it turns
 * Spine2 toward the hero in the XY plane and steers Z back to 0. When the body is lined up and
 * still, it re-enables gravity, launches the body through AddForceForTime and switches to
 * diveState. After 13 s the state exits with gravity restored, whatever else has happened.
 */
using UnityEngine;

public class HumanProjectileMovementState : CharacterMovementState {
    public float humanProjectileSpeed = 15f;
	public float startAdjustingHeight = 3f;
	public float facingForce = 0.3f;
	public float riseSpeed = 5f;

	public CharacterMovementState diveState;

	private bool _hasRisen;

	public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time) {
		if (time > 13f) {
			Debug.Log("force Exit projectile state");
			character.ApplyGravityToAllBodies(true);
			character.ExitState();
			return;
		}

		// For the first 0.3 s the upward speed is kept from dropping below riseSpeed.
		if (time < 0.3f && character.Torso.velocity.y < riseSpeed) {
			character.Torso.velocity = character.Torso.velocity.WithY(riseSpeed);
		}
		
		if (character.GetHeightOffGround() > startAdjustingHeight) {
			// _hasRisen is reset only in EnterState, so these joint forces and the constraint
			// removal happen once per entry. Removing constraints frees Z, so the line-up code
			// below can move it.
			if (!_hasRisen) {
				physics.SetLegJointForces(0.4f);
				physics.SetSpineJointForces(1f);
				physics.SetArmsJointForces(0.5f);
				character.Torso.constraints = RigidbodyConstraints.None;
				_hasRisen = true;
			}
			// Above the threshold, vertical speed eases toward 0 so the body hangs in the air.
			character.Torso.velocity = character.Torso.velocity.WithY(Mathf.Lerp(character.Torso.velocity.y, 0, Time.deltaTime * 9f));
		} else {
			if (!_hasRisen) {
				if (character.Torso.velocity.y < riseSpeed) {
					character.Torso.velocity = character.Torso.velocity.WithY(Mathf.Lerp(character.Torso.velocity.y, riseSpeed, Time.deltaTime * 9f));
				}
				// Multiplying by 1 - dt*22 damps X strongly. At dt 0.02 that factor is 0.56 per
				// frame.
				character.Torso.velocity = character.Torso.velocity.WithX(character.Torso.velocity.x * (1f - Time.deltaTime * 22f));
			}
		}

		if (_hasRisen) {
			character.Torso.velocity = character.Torso.velocity.WithX(character.Torso.velocity.x * (1f - Time.deltaTime * 22f));

			// Direction to the hero is flattened to the XY plane before normalizing.
			Vector3 moveTowards = (SingletonBehaviour<UnitManager>.Instance.GetHero().Position - character.Torso.worldCenterOfMass).WithZ(0f).normalized;

			character.Torso.angularVelocity *= 1f - Time.deltaTime * 8f;
			character.Spine1.angularVelocity *= 1f - Time.deltaTime * 8f;
			character.Spine2.angularVelocity *= 1f - Time.deltaTime * 8f;
			
			// Equal and opposite impulses at Spine2's up and down points add torque without net
			// push, turning it toward moveTowards.
			character.Spine2.AddForceAtPosition(moveTowards * facingForce, character.Spine2.transform.TransformPoint(Vector3.up), ForceMode.Impulse);
			character.Spine2.AddForceAtPosition(moveTowards * -facingForce, character.Spine2.transform.TransformPoint(Vector3.down), ForceMode.Impulse);
			
			// For moveTowards (1,0,0) this gives (0,-1,0.5). For (0,1,0) it gives (0,0,-1).
			Vector3 dirTorque = new Vector3(0f, -Mathf.Abs(moveTowards.x), -moveTowards.y + Mathf.Abs(moveTowards.x)*0.5f);
			character.Spine2.AddForceAtPosition(dirTorque * facingForce * 0.6f, character.Spine2.transform.TransformPoint(Vector3.forward), ForceMode.Impulse);
			character.Spine2.AddForceAtPosition(dirTorque * -facingForce * 0.6f, character.Spine2.transform.TransformPoint(Vector3.back), ForceMode.Impulse);

			// adjust to line up
			float zDiff = -character.Torso.transform.position.z;
			// Far from Z 0, the target Z speed is a flat 4 toward it. Near it, the speed is
			// proportional. For example, at z = 0.5 the target is -0.3 + -2 = -2.3.
			if (Mathf.Abs(zDiff) > 1f) {
				character.Torso.velocity = character.Torso.velocity.WithZ(Mathf.Lerp(character.Torso.velocity.z, Mathf.Sign(zDiff) * 4f, Time.deltaTime * 12f));
			} else {
				character.Torso.velocity = character.Torso.velocity.WithZ(Mathf.Lerp(character.Torso.velocity.z, Mathf.Sign(zDiff) * 0.3f + zDiff * 4f, Time.deltaTime * 24f));
				
				// Inside 0.2, all velocity is damped so the launch starts from near rest.
				if (Mathf.Abs(zDiff) < 0.2f) {
					character.Torso.velocity *= 1f - Time.deltaTime * 12f;

					// Fire!
					if (Mathf.Abs(zDiff) < 0.1f && Mathf.Abs(character.Torso.velocity.z) < 0.5f) {
						Debug.Log("Fling human");
						// Snapping to Z 0 and refreezing Z keeps the launch in the XY plane.
						character.Torso.position = character.Torso.position.WithZ(0);
						character.Torso.constraints = RigidbodyConstraints.FreezePositionZ;
						character.ApplyGravityToAllBodies(true); 
						// With humanProjectileSpeed 15 and the hero straight along +X, the vector
						// passed is (30, 9, 0).
						AddForceForTime.AddForce(character.Spine2.gameObject, moveTowards * humanProjectileSpeed * 2f + Vector3.up * 9f, 0.5f);
						character.ApplyGravityToAllBodies(true);
						
						character.PlayMovementState(diveState, true);
					}
				}
			}
		}
	}

	public override void EnterState(CharacterMovement character, CharacterInput input, CharacterPhysics physics) {
		Debug.Log("EnterState human projectile");
		base.EnterState(character, input, physics);
		_hasRisen = false;
		character.ApplyGravityToAllBodies(false);
		character.Torso.velocity = character.Torso.velocity.WithY(riseSpeed);
		character.Torso.constraints = RigidbodyConstraints.FreezePositionZ;
	}

	public override void CopyValues(CharacterMovementState copyPrefab) {
		base.CopyValues(copyPrefab);
		
		HumanProjectileMovementState copyState = (HumanProjectileMovementState) copyPrefab;
		humanProjectileSpeed = copyState.humanProjectileSpeed;
		startAdjustingHeight = copyState.startAdjustingHeight;
		diveState = copyState.diveState;
		facingForce = copyState.facingForce;
		riseSpeed = copyState.riseSpeed;
	}

	public override void ExitState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time) {
		base.ExitState(character, input, physics, time);
	}
}
