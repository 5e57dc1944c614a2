/*
 * Seats a physics-driven character on an office chair. Before the chair action fires, RunState
 * steers the torso over the chair. PerformAction, starting from a zero count, runs its three
 * numbered blocks in one pass, because each block's test sees the count the previous block just
 * raised; together they join the torso to the chair body with a ConfigurableJoint, ignore and then
 * restore table collisions, and tune joint and arm forces. Afterwards RunState slides the joint
 * anchor into the seat and lets held left or right input lift each arm. A primary or melee press
 * starts the exit, which removes the joint and pushes the torso back to z = 0 before ExitState
 * restores the Z freeze. _chair must be set, through SetChair or the teleport branch, before
 * RunState reads it.
 */
using UnityEngine;

public class SitOnChairMovementState : CharacterMovementState
{
    /// <summary>
    /// Progress counter for PerformAction's blocks; RunState chooses between pulling, seat sliding
    /// and arm control from it.
    /// </summary>
    private int _sittingActionCount;

    private OfficeChair _chair;

    private ConfigurableJoint _chairJoint;

    /// <summary>
    /// Animator state played at the moment the exit starts.
    /// </summary>
    public string exitStateName = "";

    private Collider[] characterColliders;

    private Collider[] tableColliders;

    private Collider[] chairColliders;

    private bool _hasIgnoredChairColliders;

    private float _exitTime;

    private bool _isExiting;

    private bool _ignoredTable;

    /// <summary>
    /// Seconds left to drive the released left arm back down; reset to 0.15 every frame it is held.
    /// </summary>
    private float _leftDownTime;

    private float _rightDownTime;

    public bool teleportToSitting;

    private bool _hasTeleported;

    public bool isSleeping;

    private float _sleepingCounter;

    public override void EnterState(CharacterMovement character, CharacterInput input, CharacterPhysics physics)
    {
        base.EnterState(character, input, physics);
        // Frees every axis, including Z position, so the torso can move toward the chair's depth.
        character.Torso.constraints = RigidbodyConstraints.None;
    }

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        base.RunState(character, input, physics, time);
        // Teleport path: takes the chair from the character, faces along the chair's forward x,
        // and sets up the seat without the approach.
        if (teleportToSitting && !_hasTeleported)
        {
            _chair = character.SittingOnChair;
            character.ForceFacingDirection((int)Mathf.Sign(_chair.transform.forward.x));
            // Teleports only once SnapFacingDirection reports success, retrying on later frames
            // until then.
            if (physics.SnapFacingDirection())
            {
                _hasTeleported = true;
                physics.TeleportToPosition(_chair.ButtRotation, _chair.ButtPosition, true);
                // The first call from a zero count runs all three PerformAction blocks; the
                // further calls reach only the base method.
                PerformAction(character, physics, 0);
                PerformAction(character, physics, 0);
                PerformAction(character, physics, 0);
                physics.SetMaintainHeightComponents(false);
            }
        }
        if (_sittingActionCount <= 1 && !_isExiting)
        {
            // Drives torso x velocity toward 14 times the offset, so an offset of 0.5 targets 7;
            // depth is corrected only once x is within 0.4, lining up sideways first.
            float offsetX = _chair.transform.position.x - character.Torso.worldCenterOfMass.x;
            character.Torso.velocity = character.Torso.velocity.WithX(Mathf.Lerp(character.Torso.velocity.x, offsetX * 14f, Time.deltaTime * 25f));
            if (Mathf.Abs(offsetX) < 0.4f)
            {
                float offsetZ = _chair.transform.position.z - character.Torso.worldCenterOfMass.z;
                character.Torso.velocity = character.Torso.velocity.WithZ(Mathf.Lerp(character.Torso.velocity.z, offsetZ * 24f, Time.deltaTime * 25f));
            }
        }
        if (_sittingActionCount >= 2 && !_isExiting)
        {
            // Moves the joint target from 0.3 in front of the seat toward the seat point at 0.4
            // units per second, drawing the character back into the chair.
            _chairJoint.connectedAnchor = Vector3.MoveTowards(_chairJoint.connectedAnchor, _chair.Body.transform.InverseTransformPoint(_chair.ButtPosition), Time.deltaTime * 0.4f);
        }
        if (_sittingActionCount >= 3 && !_isExiting)
        {
            physics.SetMaintainHeightComponents(false);
            // While held, each arm is pushed up and outward in torso space; after release it is
            // pushed down for up to 0.15 seconds.
            if (input.HoldingLeft())
            {
                character.LeftHand.AddForceAtPosition(character.Torso.transform.TransformDirection(new Vector3(-0.6f, 1.2f, 0.2f)) * 130f * Time.deltaTime, character.LeftHandEnd.position, ForceMode.VelocityChange);
                _leftDownTime = 0.15f;
            }
            else if (_leftDownTime > 0f)
            {
                _leftDownTime -= Time.deltaTime;
                character.LeftHand.AddForceAtPosition(character.Torso.transform.TransformDirection(new Vector3(0f, -1.2f, 0.4f)) * 130f * Time.deltaTime, character.LeftHandEnd.position, ForceMode.VelocityChange);
            }
            if (input.HoldingRight())
            {
                character.RightHand.AddForceAtPosition(character.Torso.transform.TransformDirection(new Vector3(0.6f, 1.2f, 0.2f)) * 130f * Time.deltaTime, character.RightHandEnd.position, ForceMode.VelocityChange);
                _rightDownTime = 0.15f;
            }
            else if (_rightDownTime > 0f)
            {
                _rightDownTime -= Time.deltaTime;
                character.RightHand.AddForceAtPosition(character.Torso.transform.TransformDirection(new Vector3(0f, -1.2f, 0.4f)) * 130f * Time.deltaTime, character.RightHandEnd.position, ForceMode.VelocityChange);
            }
            // Exit faces the character again, leaves the table, and removes the joint so the torso
            // can leave the chair.
            if (input.PressPrimaryFixedUpdate() || input.PressMeleeFixedUpdate())
            {
                character.CalculateFacingDirection();
                _chair.TryExitTable(false);
                _exitTime = time;
                _isExiting = true;
                physics.animator.Play(exitStateName);
                Object.Destroy(_chairJoint);
            }
        }
        if (_isExiting)
        {
            // Pulls torso z toward 0 with gain 200 and damps all velocity by 5 per second;
            // ExitState runs 0.4 after the exit started.
            character.Torso.AddForce(new Vector3(0f, 0f, (0f - character.Torso.transform.position.z) * 200f) * Time.deltaTime, ForceMode.VelocityChange);
            character.Torso.velocity *= 1f - Time.deltaTime * 5f;
            if (time > _exitTime + 0.4f)
            {
                ExitState(character, input, physics, time);
            }
        }
        else if (time > 0.1f && isSleeping)
        {
            _sleepingCounter += Time.deltaTime;
            // Example: the counter reaches 0.1, drops to -0.4, and needs another 0.5 seconds to
            // fire again, so a Z appears about every half second.
            if (_sleepingCounter >= 0.1f)
            {
                _sleepingCounter -= 0.5f;
                SingletonBehaviour<EffectsController>.Instance.CreateSleepZ(character.Head.transform.TransformPoint(Vector3.up * 0.4f) + Vector3.up * 0.3f);
            }
        }
        if (_sittingActionCount == 1 && !_isExiting && !teleportToSitting)
        {
            character.Torso.AddForce(Vector3.up * 390f * Time.deltaTime, ForceMode.VelocityChange);
        }
    }

    public override void PerformAction(CharacterMovement character, CharacterPhysics physics, int actionCount, AnimationMessageData data = null)
    {
        base.PerformAction(character, physics, actionCount, null);
        // These are separate ifs, so from a zero count one call runs all three blocks in order and
        // leaves the count at 3.
        if (_sittingActionCount == 0)
        {
            character.ForceFacingDirection((int)Mathf.Sign(_chair.transform.forward.x));
            _sittingActionCount++;
            character.Torso.constraints = RigidbodyConstraints.None;
            // The joint ties the torso to the chair body; it lives only until the exit or
            // ExitState destroys it.
            _chairJoint = character.Torso.gameObject.AddComponent<ConfigurableJoint>();
            _chairJoint.connectedBody = _chair.Body;
            _chairJoint.anchor = Vector3.down * 0.2f;
            _chairJoint.autoConfigureConnectedAnchor = false;
            // Target starts 0.3 along the seat's forward from the seat point; RunState later
            // slides it into the seat.
            _chairJoint.connectedAnchor = _chair.Body.transform.InverseTransformPoint(_chair.ButtPosition + _chair.ButtForward * 0.3f);
            _chairJoint.anchor = Vector3.zero;
            // JointDrive is a struct, so this local copy is edited and assigned back: linear
            // drives get spring 500 and damper 2, angular drives the same copy with spring 4.
            JointDrive angularXDrive = _chairJoint.angularXDrive;
            angularXDrive.positionSpring = 500f;
            angularXDrive.positionDamper = 2f;
            _chairJoint.yDrive = (_chairJoint.zDrive = (_chairJoint.xDrive = angularXDrive));
            angularXDrive.positionSpring = 4f;
            _chairJoint.angularYZDrive = (_chairJoint.angularXDrive = angularXDrive);
            physics.SetLegJointForces(0.6f);
            // Character colliders are gathered once and reused on later sittings.
            if (characterColliders == null || characterColliders.Length == 0)
            {
                characterColliders = character.GetComponentsInChildren<Collider>();
            }
            if (_chair.Table != null)
            {
                // Table collisions are ignored here and restored in the third block or in
                // ExitState, guarded by _ignoredTable.
                tableColliders = _chair.Table.GetComponentsInChildren<Collider>();
                IgnoreColliderGroups.IgnoreColliders(characterColliders, tableColliders, true);
                _ignoredTable = true;
            }
            // Upward kick of 4 lifts the character onto the seat.
            character.Torso.velocity = character.Torso.velocity.WithY(4f);
            physics.SetArmsJointForces(16f);
            _chair.Stop();
        }
        if (_sittingActionCount == 1)
        {
            physics.SetMaintainHeightComponents(false);
            _chair.TryEnterTable(false);
            _sittingActionCount++;
            // Angular spring drops to 10 so the body leans more freely once seated.
            JointDrive angularDrive = _chairJoint.angularXDrive;
            angularDrive.positionSpring = 10f;
            angularDrive.positionDamper = 2f;
            _chairJoint.angularYZDrive = (_chairJoint.angularXDrive = angularDrive);
        }
        if (_sittingActionCount == 2)
        {
            if (_ignoredTable)
            {
                if (tableColliders != null && tableColliders.Length != 0)
                {
                    IgnoreColliderGroups.IgnoreColliders(characterColliders, tableColliders, false);
                }
                _ignoredTable = false;
                physics.SetArmsJointForces(0.3f);
                physics.SetFacingForceM(0.8f);
            }
            _sittingActionCount++;
        }
    }

    public override void ExitState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        base.ExitState(character, input, physics, time);
        // Destroys the joint only if it still exists, since the exit press may already have
        // removed it.
        if (_chairJoint != null)
        {
            Object.Destroy(_chairJoint);
        }
        if (_ignoredTable)
        {
            if (tableColliders != null && tableColliders.Length != 0)
            {
                IgnoreColliderGroups.IgnoreColliders(characterColliders, tableColliders, false);
            }
            _ignoredTable = false;
        }
        // Snaps the torso back to z = 0 before refreezing Z, and maintains height again only for a
        // living character.
        character.Torso.transform.position = character.Torso.transform.position.WithZ(0f);
        character.Torso.constraints = RigidbodyConstraints.FreezePositionZ;
        physics.SetMaintainHeightComponents(character.Health.IsAlive);
    }

    public override void SetChair(CharacterMovement character, OfficeChair chair)
    {
        _chair = chair;
        // Assigning a chair also makes it leave its table.
        _chair.TryExitTable(false);
    }

    public override void CopyValues(CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);
        // copyPrefab must be a SitOnChairMovementState, or these casts yield null and throw.
        exitStateName = (copyPrefab as SitOnChairMovementState).exitStateName;
        teleportToSitting = (copyPrefab as SitOnChairMovementState).teleportToSitting;
        isSleeping = (copyPrefab as SitOnChairMovementState).isSleeping;
    }

    public override bool IsWorking()
    {
        return true;
    }
}
