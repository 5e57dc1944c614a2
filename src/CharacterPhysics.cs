/*
 * Controls a ragdoll character's physics. Awake gathers every Rigidbody and helper component in
 * the hierarchy, along with the joints of the arm, leg and spine parts that CharacterMovement
 * exposes, and stores each joint's original springs. The setters scale those springs or set fields
 * on the helpers. FixedUpdate pulls the legs' x velocity toward the torso's x or a fixed x. The
 * teleport methods move the whole body rigidly about the torso.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterPhysics : MonoBehaviour
{
	public Animator animator;

	[SerializeField]
	private bool _legCorrection = true;

	[SerializeField]
	private float _legCorrectionSpeed = 10f;

	private bool _hasLegCorrectionX;

	private float _legCorrectionX;

	private CharacterMovement _movement;

	private Rigidbody[] _allRigidbodies;

	private HoldUpright[] _holdUprights;

	private MaintainHeight[] _maintainHeights;

	private FaceTarget[] _faceTargets;

	private ConfigurableJoint[] _armJoints;

	private ConfigurableJoint[] _legJoints;

	private ConfigurableJoint[] _spineJoints;

	/// <summary>
	/// Original drive springs per joint, with x for the angular X drive and y for the angular YZ
	/// drive. Multipliers always apply to these originals, so SetLegJointForces(0.5) then (2) gives
	/// twice the original, not the original.
	/// </summary>
	private Dictionary<ConfigurableJoint, Vector2> _originalSprings = new Dictionary<ConfigurableJoint, Vector2>();

	private void Awake()
	{
		_movement = GetComponent<CharacterMovement>();
		_allRigidbodies = GetComponentsInChildren<Rigidbody>();
		_holdUprights = GetComponentsInChildren<HoldUpright>();
		_maintainHeights = GetComponentsInChildren<MaintainHeight>();
		_faceTargets = GetComponentsInChildren<FaceTarget>();
		_armJoints = FindJoints(_movement.LeftHand, _movement.RightHand);
		_legJoints = FindJoints(_movement.LeftThigh, _movement.RightThigh, _movement.LeftLeg, _movement.RightLeg);
		_spineJoints = FindJoints(_movement.Spine1, _movement.Spine2);
	}

	/// <summary>
	/// Null body parts and parts without a ConfigurableJoint are skipped.
	/// </summary>
	private ConfigurableJoint[] FindJoints(params Rigidbody[] bodyParts)
	{
		List<ConfigurableJoint> joints = new List<ConfigurableJoint>();
		foreach (Rigidbody bodyPart in bodyParts)
		{
			ConfigurableJoint joint = (bodyPart != null) ? bodyPart.GetComponent<ConfigurableJoint>() : null;
			if (joint != null)
			{
				joints.Add(joint);
				_originalSprings[joint] = new Vector2(joint.angularXDrive.positionSpring, joint.angularYZDrive.positionSpring);
			}
		}
		return joints.ToArray();
	}

	private void SetJointForces(ConfigurableJoint[] joints, float m)
	{
		foreach (ConfigurableJoint joint in joints)
		{
			if (joint == null)
			{
				continue;
			}
			// JointDrive is a struct, so the copy is changed and assigned back; changing the copy
			// alone would do nothing. A multiplier of 0 makes the joint limp.
			Vector2 original = _originalSprings[joint];
			JointDrive angularXDrive = joint.angularXDrive;
			angularXDrive.positionSpring = original.x * m;
			joint.angularXDrive = angularXDrive;
			JointDrive angularYZDrive = joint.angularYZDrive;
			angularYZDrive.positionSpring = original.y * m;
			joint.angularYZDrive = angularYZDrive;
		}
	}

	public void SetArmsJointForces(float m)
	{
		SetJointForces(_armJoints, m);
	}

	public void SetLegJointForces(float m)
	{
		SetJointForces(_legJoints, m);
	}

	public void SetSpineJointForces(float m)
	{
		SetJointForces(_spineJoints, m);
	}

	public void SetHoldUprightForce(float m)
	{
		foreach (HoldUpright holdUpright in _holdUprights)
		{
			holdUpright.forceM = m;
		}
	}

	public void SetFacingForceM(float m)
	{
		foreach (FaceTarget faceTarget in _faceTargets)
		{
			faceTarget.forceM = m;
		}
	}

	public void SetMaintainHeightComponents(bool on)
	{
		foreach (MaintainHeight maintainHeight in _maintainHeights)
		{
			maintainHeight.enabled = on;
		}
	}

	public void SetMaintainHeightOffset(float offset)
	{
		foreach (MaintainHeight maintainHeight in _maintainHeights)
		{
			maintainHeight.offset = offset;
		}
	}

	/// <summary>
	/// Without an x, correction targets the torso's centre-of-mass x on each step.
	/// </summary>
	public void SetLegCorrection(bool on)
	{
		_legCorrection = on;
		_hasLegCorrectionX = false;
	}

	public void SetLegCorrection(bool on, float xPosition)
	{
		_legCorrection = on;
		_hasLegCorrectionX = true;
		_legCorrectionX = xPosition;
	}

	private void FixedUpdate()
	{
		if (!_legCorrection)
		{
			return;
		}
		float x = _hasLegCorrectionX ? _legCorrectionX : _movement.Torso.worldCenterOfMass.x;
		CorrectLeg(_movement.LeftLeg, x);
		CorrectLeg(_movement.RightLeg, x);
	}

	private void CorrectLeg(Rigidbody leg, float x)
	{
		// Matches the torso's speed plus a pull toward x. For example, with torso vx 1 and the leg
		// 0.2 left of x, the target is 1 + 0.2 * 10 = 3, and the velocity moves 0.2 of the way
		// there per 0.02 s step.
		float targetSpeed = _movement.Torso.velocity.x + (x - leg.worldCenterOfMass.x) * _legCorrectionSpeed;
		leg.velocity = leg.velocity.WithX(Mathf.Lerp(leg.velocity.x, targetSpeed, Time.fixedDeltaTime * _legCorrectionSpeed));
	}

	/// <summary>
	/// Scales every body's velocity, so 0.5 halves motion and 0 stops it.
	/// </summary>
	public void SlowMovement(float movementM)
	{
		foreach (Rigidbody rigidbody in _allRigidbodies)
		{
			rigidbody.velocity *= movementM;
			rigidbody.angularVelocity *= movementM;
		}
	}

	/// <summary>
	/// Turns the whole body about the vertical axis so the torso's flattened forward points along
	/// the facing direction (+x or -x). It keeps velocity, and it returns whether the torso's
	/// forward x sign now matches.
	/// </summary>
	public bool SnapFacingDirection()
	{
		Transform torso = _movement.Torso.transform;
		Vector3 forward = torso.forward.WithY(0f);
		float angle = Vector3.SignedAngle(forward, Vector3.right * _movement.FacingDirection, Vector3.up);
		TeleportToPosition(Quaternion.AngleAxis(angle, Vector3.up) * torso.rotation, torso.position, false);
		return Mathf.Sign(torso.forward.x) == _movement.FacingDirection;
	}

	public void TeleportPosition(Vector3 offset, bool resetVelocity)
	{
		TeleportToPosition(_movement.Torso.transform.rotation, _movement.Torso.transform.position + offset, resetVelocity);
	}

	public void TeleportToPosition(Quaternion rotation, Vector3 position, bool resetVelocity)
	{
		// The legs are no longer held at the x of the place left (the elevator's, see ElevatorEnterTrigger).
		_hasLegCorrectionX = false;
		Transform torso = _movement.Torso.transform;
		// The rotation that takes the current torso rotation to the target. Each part's offset
		// from the torso is turned by it, so the pose is kept.
		Quaternion turn = rotation * Quaternion.Inverse(torso.rotation);
		Vector3 torsoPosition = torso.position;
		// Every target is computed before anything moves, because moving a parent transform would
		// shift its children and spoil later reads.
		Vector3[] positions = new Vector3[_allRigidbodies.Length];
		Quaternion[] rotations = new Quaternion[_allRigidbodies.Length];
		for (int i = 0; i < _allRigidbodies.Length; i++)
		{
			positions[i] = position + turn * (_allRigidbodies[i].transform.position - torsoPosition);
			rotations[i] = turn * _allRigidbodies[i].transform.rotation;
		}
		for (int i = 0; i < _allRigidbodies.Length; i++)
		{
			Rigidbody rigidbody = _allRigidbodies[i];
			rigidbody.transform.position = positions[i];
			rigidbody.transform.rotation = rotations[i];
			// When velocity is kept, it is not rotated with the body.
			if (resetVelocity)
			{
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
			}
		}
	}
}
