/*
 * Turns named messages into physical motion and gameplay effects for one ragdoll character. Each
 * public method either applies impulses, timed forces or timed torques to the character's
 * rigidbodies through AddForceForTime and AddTorqueForTime, or forwards to the CharacterMovement
 * cached in Start. Directional values are authored as if the character faced right and are
 * mirrored at call time by multiplying their x by FacingDirection, so (30, 10, 0) becomes (-30,
 * 10, 0) when facing is -1. Area abilities query physics overlaps with a layer mask picked by
 * faction, resolve the hits to Health or Unit, often through the UnitManager singleton, and affect
 * each character once. Two coroutines stretch effects over time, and Start must have run before
 * any handler fires because every handler reads the cached movement.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SendAnimationMessages : MonoBehaviour
{
    /// <summary>
    /// Set once in Start from a parent object; every handler dereferences it, so handlers depend on
    /// Start having run first.
    /// </summary>
    private CharacterMovement _movement;
    /// <summary>
    /// Searched with inactive children included, so a head object that starts disabled is still
    /// found; Talk, Shout, SayWords and the sleep and gossip effects use it.
    /// </summary>
    private TalkingHead _talkingHead;
    /// <summary>
    /// Multiplier on the leg forces of the kick, step and leg-push handlers, tunable per prefab;
    /// the default of 1 leaves the constants unchanged.
    /// </summary>
    [SerializeField] private float _walkForcesM = 1;

    /// <summary>
    /// Highest floor number on which CauseMobJustice has already handled a wave; starting at -1
    /// lets the first call on floor 0 or above qualify.
    /// </summary>
    private int _highestMobJusticeFloor = -1;

    private void Start()
    {
        // This component sits below the CharacterMovement in the hierarchy, so the lookup goes
        // upward; the talking-head search on the next line starts from the result.
        _movement = GetComponentInParent<CharacterMovement>();
        _talkingHead = _movement.GetComponentInChildren<TalkingHead>(true);
    }

    public void KickLeftLegForward()
    {
        // Forward drive of 45 scaled by _walkForcesM and mirrored by facing, with an upward offset
        // of 0.3, lasting 0.14; the right-leg version below differs only in the body it drives.
        AddForceForTime.AddForce(
            _movement.LeftLeg.gameObject,
            Vector3.right * (_movement.FacingDirection * 45 * _walkForcesM),
            Vector3.up * 0.3f,
            0.14f);
    }

    public void KickRightLegForward()
    {
        AddForceForTime.AddForce(
            _movement.RightLeg.gameObject,
            Vector3.right * (_movement.FacingDirection * 45 * _walkForcesM),
            Vector3.up * 0.3f,
            0.14f);
    }

    public void KickLeftLegForwardAndUp()
    {
        // Before scaling the direction is (facing, 1, 0), so the push is diagonal with magnitude
        // 40·√2, about 56.6 at _walkForcesM 1, and it lasts slightly longer than the flat kick,
        // 0.16 against 0.14.
        AddForceForTime.AddForce(
            _movement.LeftLeg.gameObject,
            (Vector3.right * _movement.FacingDirection + Vector3.up) * (40 * _walkForcesM),
            Vector3.up * 0.3f,
            0.16f);
    }

    public void KickRightLegForwardAndUp()
    {
        AddForceForTime.AddForce(
            _movement.RightLeg.gameObject,
            (Vector3.right * _movement.FacingDirection + Vector3.up) * (40 * _walkForcesM),
            Vector3.up * 0.3f,
            0.16f);
    }

    public void PullLeftLegForward()
    {
        // A whole-body velocity change of 6 forward comes first, then three forces over 0.44: the
        // torso lifted by 25, and two opposing pushes on the left leg, 45 forward at an upward
        // offset and 13 backward at a downward offset, so the leg is turned as well as moved.
        _movement.AddVelocityToAllBodies(Vector3.right * _movement.FacingDirection * 6f);
        AddForceForTime.AddForce(_movement.Torso.gameObject, Vector3.up * 25, Vector3.zero, 0.44f);
        AddForceForTime.AddForce(_movement.LeftLeg.gameObject, Vector3.right * _movement.FacingDirection * 45, Vector3.up * 0.5f, 0.44f);
        AddForceForTime.AddForce(_movement.LeftLeg.gameObject, Vector3.right * _movement.FacingDirection * -13, -Vector3.up * 0.5f, 0.44f);
    }
    
    public void PowerKickLeftLegForward()
    {
        // Gives every body 4 forward and 4 up at once, then drives the left leg 15 forward; unlike
        // the walking kicks it ignores _walkForcesM.
        _movement.AddVelocityToAllBodies(Vector3.right * (_movement.FacingDirection * 4) + Vector3.up * 4);
        AddForceForTime.AddForce(_movement.LeftLeg.gameObject, Vector3.right * _movement.FacingDirection * 15, Vector3.up * 0.5f, 0.44f);
    }

    public void LiftUp(AnimationMessageData messageData)
    {
        // Null data is logged with the current state's name, which points to the state lacking
        // data, and nothing is applied.
        if (messageData == null)
        {
            Debug.LogError("No message data " + _movement.CurrentMovementState.name);
            return;
        }
        // instantForce is a one-off velocity change for all bodies and force a sustained push on
        // the torso; both have x mirrored by facing, while offset and time are used as authored.
        _movement.AddVelocityToAllBodies(messageData.instantForce.WithX(messageData.instantForce.x * _movement.FacingDirection));
        AddForceForTime.AddForce(
            _movement.Torso.gameObject,
            messageData.force.WithX(messageData.force.x * _movement.FacingDirection),
            messageData.offset,
            messageData.time);
    }

    public void LiftUpShort()
    {
        // Fixed-value counterpart of LiftUp: 7 upward on every body, then 75 up on the torso for
        // 0.34.
        _movement.AddVelocityToAllBodies(Vector3.up * 1f * 7f);
        AddForceForTime.AddForce(
            _movement.Torso.gameObject,
            Vector3.up * 75,
            Vector3.up,
            0.34f);
    }

    public void JumpForward()
    {
        // Same torso push as LiftUpShort but only 0.14 long, after a velocity change of 4 forward
        // and 4.8 up.
        _movement.AddVelocityToAllBodies(Vector3.right * (_movement.FacingDirection * 4) + Vector3.up * (1.2f * 4));
        AddForceForTime.AddForce(
            _movement.Torso.gameObject,
            Vector3.up * 75,
            Vector3.up,
            0.14f);
    }

    public void JumpForwardWithYForce(float ySpeed)
    {
        // ySpeed is multiplied by 4 like the forward part, so passing 1.2 reproduces JumpForward's
        // launch without its torso push.
        _movement.AddVelocityToAllBodies(Vector3.right * (_movement.FacingDirection * 4) + Vector3.up * (ySpeed * 4));
    }

    public void SpinBackwards(AnimationMessageData messageData)
    {
        // With data the torso spins about X at the data's speed for its time; without it an error
        // is logged and a default of -10 for 0.2 is still applied.
        if (messageData != null)
        {
            AddTorqueForTime.AddTorque(
                _movement.Torso.gameObject,
                SnapAxis.X,
                messageData.speed,
                messageData.time);
        }
        else
        {
            Debug.LogError("Spin backwards " + _movement.CurrentMovementState.name);
            AddTorqueForTime.AddTorque(
                _movement.Torso.gameObject,
                SnapAxis.X,
                -10,
                0.2f);

        }

    }

    public void SpinCorkscrew(float force)
    {
        // Half the force is applied at once as a relative impulse about the torso's local Y, then
        // the full value continues as a timed torque for 0.3.
        _movement.Torso.AddRelativeTorque(0, force * 0.5f, 0, ForceMode.Impulse);
        AddTorqueForTime.AddTorque(
            _movement.Torso.gameObject,
            SnapAxis.Y,
            force,
            0.3f);
    }

    public void LiftUpAndSpin(AnimationMessageData messageData)
    {
        if (messageData == null)
        {
            Debug.LogError("Missing messagedata " + _movement.CurrentMovementState.name);
            return;
        }
        // Same instant and sustained pushes as LiftUp but with a fixed Vector3.up offset, plus a
        // Y-axis torque sharing data.time so lift and spin last equally long.
        _movement.AddVelocityToAllBodies(messageData.instantForce.WithX(messageData.instantForce.x * _movement.FacingDirection));
        AddForceForTime.AddForce(
                    _movement.Torso.gameObject,
                    messageData.force.WithX(messageData.force.x * _movement.FacingDirection),
                    Vector3.up,
                    messageData.time);
        AddTorqueForTime.AddTorque(
            _movement.Torso.gameObject,
            SnapAxis.Y,
            messageData.speed,
            messageData.time);
    }

    public void KickLeftLegUp()
    {
        // A torque of -17 about X and an upward force of 30·_walkForcesM with a downward offset of
        // 0.3 both run for 0.14; KickRightLegUp repeats this on the other leg.
        AddTorqueForTime.AddTorque(_movement.LeftLeg.gameObject, SnapAxis.X, -17f, 0.14f);
        AddForceForTime.AddForce(
        _movement.LeftLeg.gameObject,
        Vector3.up * (30 * _walkForcesM),
        -Vector3.up * 0.3f,
        0.14f);
    }

    public void KickRightLegUp()
    {
        AddTorqueForTime.AddTorque(_movement.RightLeg.gameObject, SnapAxis.X, -17f, 0.14f);
        AddForceForTime.AddForce(
            _movement.RightLeg.gameObject,
            Vector3.up * (30 * _walkForcesM),
            -Vector3.up * 0.3f,
            0.14f);
    }

    public void StepLeftLegSlow()
    {
        // Slow step: the forward and upward leg forces last 0.3 while the X torque of -12 ends
        // earlier, at 0.2.
        AddForceForTime.AddForce(
            _movement.LeftLeg.gameObject,
            Vector3.right * (_movement.FacingDirection * 45 * _walkForcesM),
            Vector3.up * 0.3f,
            0.3f);
        AddTorqueForTime.AddTorque(_movement.LeftLeg.gameObject, SnapAxis.X, -12f, 0.2f);
        AddForceForTime.AddForce(
            _movement.LeftLeg.gameObject,
            Vector3.up * (30 * _walkForcesM),
            -Vector3.up * 0.3f,
            0.3f);
    }

    public void StepRightLegSlow()
    {
        AddForceForTime.AddForce(
            _movement.RightLeg.gameObject,
            Vector3.right * (_movement.FacingDirection * 45 * _walkForcesM),
            Vector3.up * 0.3f,
            0.3f);
        AddTorqueForTime.AddTorque(_movement.RightLeg.gameObject, SnapAxis.X, -12f, 0.2f);
        AddForceForTime.AddForce(
            _movement.RightLeg.gameObject,
            Vector3.up * (30 * _walkForcesM),
            -Vector3.up * 0.3f,
            0.3f);
    }

    /// <summary>
    /// The forward and upward forces last forceDuration and the torque two thirds of it, so a
    /// duration of 0.3 gives a torque lasting about 0.198.
    /// </summary>
    public void StepLeftLeg(float forceDuration)
    {
        AddForceForTime.AddForce(
            _movement.LeftLeg.gameObject,
            Vector3.right * (_movement.FacingDirection * 45 * _walkForcesM),
            Vector3.up * 0.3f,
            forceDuration);
        AddTorqueForTime.AddTorque(_movement.LeftLeg.gameObject, SnapAxis.X, -17f, forceDuration * 0.66f);
        AddForceForTime.AddForce(
            _movement.LeftLeg.gameObject,
            Vector3.up * (30 * _walkForcesM),
            -Vector3.up * 0.3f,
            forceDuration);
    }

    public void StepRightLeg(float forceDuration)
    {
        AddForceForTime.AddForce(
            _movement.RightLeg.gameObject,
            Vector3.right * (_movement.FacingDirection * 45 * _walkForcesM),
            Vector3.up * 0.3f,
            forceDuration);
        AddTorqueForTime.AddTorque(_movement.RightLeg.gameObject, SnapAxis.X, -17f, forceDuration * 0.66f);
        AddForceForTime.AddForce(
            _movement.RightLeg.gameObject,
            Vector3.up * (30 * _walkForcesM),
            -Vector3.up * 0.3f,
            forceDuration);
    }

    public void PushLeftLeg(AnimationMessageData messageData)
    {
        // A speed of zero skips the torque, so data carrying only forces pushes the leg without
        // twisting it.
        if (messageData.speed != 0)
        {
            AddTorqueForTime.AddTorque(_movement.LeftLeg.gameObject, SnapAxis.X, messageData.speed, messageData.time);
        }

        // The sustained force has x mirrored and the whole vector scaled by _walkForcesM; the
        // instant part below is a VelocityChange, which ignores the leg's mass and is not scaled.
        AddForceForTime.AddForce(
            _movement.LeftLeg.gameObject,
            messageData.force.WithX(messageData.force.x * _movement.FacingDirection) * _walkForcesM,
            -Vector3.up * 0.3f,
            messageData.time);
        // The position argument is the leg's local up-plus-forward direction converted to world
        // space and scaled by 0.6.
        _movement.LeftLeg.AddForceAtPosition(messageData.instantForce.WithX(messageData.instantForce.x * _movement.FacingDirection), _movement.LeftLeg.transform.TransformDirection(Vector3.up + Vector3.forward) * 0.6f, ForceMode.VelocityChange);
    }

    public void PushRightLeg(AnimationMessageData messageData)
    {
        if (messageData.speed != 0)
        {
            AddTorqueForTime.AddTorque(_movement.RightLeg.gameObject, SnapAxis.X, messageData.speed, messageData.time);
        }

        AddForceForTime.AddForce(
            _movement.RightLeg.gameObject,
            messageData.force.WithX(messageData.force.x * _movement.FacingDirection) * _walkForcesM,
            -Vector3.up * 0.3f,
            messageData.time);
        _movement.RightLeg.AddForceAtPosition(messageData.instantForce.WithX(messageData.instantForce.x * _movement.FacingDirection), _movement.RightLeg.transform.TransformDirection(Vector3.up + Vector3.forward) * 0.6f, ForceMode.VelocityChange);
    }

    public void SpinSpineForward()
    {
        // SpinSpineForward and SpinHeadForward both drive the torso about X for 0.14 and differ
        // only in strength, 167 against 67.
        AddTorqueForTime.AddTorque(_movement.Torso.gameObject, SnapAxis.X, 167, 0.14f);
    }
    public void SpinHeadForward()
    {
        AddTorqueForTime.AddTorque(_movement.Torso.gameObject, SnapAxis.X, 67, 0.14f);
    }
    public void PushHeadForward(AnimationMessageData messageData)
    {
        // Force is divided by time, so a shorter push is proportionally stronger: force x 20 over
        // time 0.5 becomes 40; null data falls back to 100 forward for 0.15 with a log line.
        if (messageData != null)
        {
            AddForceForTime.AddForce(_movement.Head.gameObject, messageData.force.WithX(messageData.force.x * _movement.FacingDirection) / messageData.time, messageData.time);
        }
        else
        {
            Debug.Log("Push head forward  .... no data" + _movement.CurrentMovementState.name);
            AddForceForTime.AddForce(_movement.Head.gameObject, Vector3.right * 100 * _movement.FacingDirection, 0.15f);
        }
    }

    public void PushSpineForward(float force)
    {
        // Torso, Spine1 and Spine2 get 3, 5 and 8 times the force, all for 0.15, so force 10 gives
        // 30, 50 and 80 mirrored by facing.
        AddForceForTime.AddForce(_movement.Torso.gameObject, new Vector3(_movement.FacingDirection * force * 3, 0, 0), 0.15f);
        AddForceForTime.AddForce(_movement.Spine1.gameObject, new Vector3(_movement.FacingDirection * force * 5, 0, 0), 0.15f);
        AddForceForTime.AddForce(_movement.Spine2.gameObject, new Vector3(_movement.FacingDirection * force * 8, 0, 0), 0.15f);
    }

    public void LockTorsoHeight(AnimationMessageData messageData)
    {
        if (messageData == null)
        {
            Debug.LogError("No message data " + _movement.CurrentMovementState.name);
            return;
        }
        _movement.LockTorsoHeight.LockForTime(messageData);
    }

    public void JumpUp(float velocity)
    {
        _movement.AddVelocityToAllBodies(Vector3.up * velocity);
    }

    public void PunchLeftHand(AnimationMessageData messageData)
    {
        // The instant part is added straight to the hand's velocity, so mass plays no part;
        // force.x drives the hand forward for 0.2 and force.y lifts the torso for 0.12, letting
        // one data asset describe both.
        _movement.LeftHand.velocity += messageData.instantForce.WithX(messageData.instantForce.x * _movement.FacingDirection);
        AddForceForTime.AddForce(_movement.LeftHand.gameObject, Vector3.right * _movement.FacingDirection * messageData.force.x, Vector3.up * 0.3f, 0.2f);
        AddForceForTime.AddForce(_movement.Torso.gameObject, Vector3.up * messageData.force.y, Vector3.up * 0.3f, 0.12f);
    }

    public void PunchRightHand(AnimationMessageData messageData)
    {
        _movement.RightHand.velocity += messageData.instantForce.WithX(messageData.instantForce.x * _movement.FacingDirection);
        // Same as the left punch except for one extra unit of upward force on the hand.
        AddForceForTime.AddForce(_movement.RightHand.gameObject, Vector3.right * _movement.FacingDirection * messageData.force.x + Vector3.up, Vector3.up * 0.3f, 0.2f);
        AddForceForTime.AddForce(_movement.Torso.gameObject, Vector3.up * messageData.force.y, Vector3.up * 0.3f, 0.12f);
    }

    public void PushLeftHandUp(AnimationMessageData messageData)
    {
        // The data argument is not read; both hand-raising handlers use a fixed 150 upward for
        // 0.2.
        AddForceForTime.AddForce(_movement.LeftHand.gameObject, Vector3.up * 150, Vector3.up * 0.3f, 0.2f);
    }

    public void PushRightHandUp(AnimationMessageData messageData)
    {
        AddForceForTime.AddForce(_movement.RightHand.gameObject, Vector3.up * 150, Vector3.up * 0.3f, 0.2f);
    }

    public void HaymakerLeftHand()
    {
        // Hops the whole body 3 up and 2 forward before a 50-forward drive on the left hand.
        _movement.AddVelocityToAllBodies(Vector3.up * 3 + Vector3.right * _movement.FacingDirection * 2);
        AddForceForTime.AddForce(_movement.LeftHand.gameObject, Vector3.right * _movement.FacingDirection * 50, Vector3.up * 0.3f, 0.2f);
    }

    public void PushHandsDown()
    {
        // Each hand gets 100 down and 40 forward, mirrored by facing, for 0.2.
        AddForceForTime.AddForce(_movement.LeftHand.gameObject, Vector3.down * 100 + _movement.FacingDirection * Vector3.right * 40, Vector3.up * 0.3f, 0.2f);
        AddForceForTime.AddForce(_movement.RightHand.gameObject, Vector3.down * 100 + _movement.FacingDirection * Vector3.right * 40, Vector3.up * 0.3f, 0.2f);
    }

    public void PushHandsForward()
    {
        AddForceForTime.AddForce(_movement.LeftHand.gameObject, _movement.FacingDirection * Vector3.right * 90, Vector3.up * 0.3f, 0.15f);
        AddForceForTime.AddForce(_movement.RightHand.gameObject, _movement.FacingDirection * Vector3.right * 90, Vector3.up * 0.3f, 0.15f);
    }

    public void FrontFootForward()
    {   
        // Picks the leg by facing: a positive FacingDirection lifts the left leg, zero or negative
        // the right.
        if (_movement.FacingDirection > 0)
        {
            KickLeftLegUp();
        } 
        else
        {
            KickRightLegUp();
        }
    }

    public void Shock()
    {
        _movement.Health.Colorizer.Flash();
    }

    public void ShowWeapon(int weaponType)
    {
        // The integer is cast to WeaponType, shown at once and also stored on the current movement
        // state.
        _movement.WeaponVisibility.ShowWeapon((WeaponType)weaponType);
        _movement.CurrentMovementState.showWeaponType = (WeaponType)weaponType;
    }

    public void ExitState()
    {
        _movement.ExitState();
    }


    public void LeftFootStep()
    {
    }

    public void RightFootStep()
    {
    }

    public void PerformAction(AnimationMessageData data)
    {
        _movement.PerformAction(data);
    }

    public void FireWeapon()
    {
        // Firing and ammo use happen together and only when a weapon is present; without one the
        // error names the state.
        if (_movement.WeaponVisibility.CurrentWeapon != null)
        {
            _movement.WeaponVisibility.CurrentWeapon.Fire(_movement);
            _movement.TryUseAmmo();
        }
        else
        {
            Debug.LogError("No weapon " + _movement.CurrentMovementState.name);
        }
    }

    public void GrabWithBothHands(float time)
    {
        _movement.GrabWithBothHands(time);
    }

    public void ShakeOffGrabbedEnemies()
    {
        // Overload without arguments passes forced = false.
        ShakeOffGrabbedEnemies(false);
    }

    public void ShakeOffGrabbedEnemies(bool forced)
    {
        // Sphere of radius 1.2 around the torso's centre of mass with a faction-chosen mask; one
        // ragdoll owns many colliders, so releasedMovements makes each character release only
        // once.
        var colliders = Physics.OverlapSphere(_movement.Torso.worldCenterOfMass, 1.2f, _movement.Unit.Faction == FactionType.Hero ? 1024 : 512);
        if (colliders.Length > 0)
        {
            List<CharacterMovement> releasedMovements = new List<CharacterMovement>();
            foreach (Collider c in colliders)
            {
                CharacterMovement movement = c.GetComponentInParent<CharacterMovement>();
                if (!releasedMovements.Contains(movement))
                {
                    movement.ReleaseGrab(forced);
                    releasedMovements.Add(movement);
                }

            }
        }
    }

    public void StartDodging(float time)
    {
        // AssignCharacterLayers is fetched from the movement object on each call rather than
        // cached.
        _movement.GetComponent<AssignCharacterLayers>().StartDodging(time);
    }

    public void SetStunInvulnerabilityTime(float time)
    {
        _movement.SetStunInvulnerabilityTime(time);
    }

    public void SetInvulnerabilityTime(float time)
    {
        _movement.Health.SetInvulnerable(time);
    }

    public void CancelStun()
    {
        _movement.CancelStun();
    }

    public void StartWeaponTargetting()
    {
        _movement.WeaponVisibility.CurrentWeapon.StartTargetting();
    }

    public void EnableLeftFist()
    {
        _movement.EnableLeftFist();
    }
    public void EnableLeftFoot()
    {
        _movement.EnableLeftFoot();
    }
    public void EnableRightFist()
    {
        _movement.EnableRightFist();
    }
    public void EnableRightFoot()
    {
        _movement.EnableRightFoot();
    }

    public void EnableHeadDamager()
    {
        _movement.EnableHeadDamager();
    }

    public void DisableLegCorrection()
    {
        _movement.CharacterPhysics.SetLegCorrection(false);
    }

    public void EnableLegCorrection()
    {
        _movement.CharacterPhysics.SetLegCorrection(true);
    }

    public void DisableMaintainingDirection()
    {
        // All four stabilisers are switched off together; EnableLegCorrection restores only leg
        // correction, so height maintenance, facing force and upright force stay off until
        // something else sets them.
        _movement.CharacterPhysics.SetLegCorrection(false);
        _movement.CharacterPhysics.SetMaintainHeightComponents(false);
        _movement.CharacterPhysics.SetFacingForceM(0);
        _movement.CharacterPhysics.SetHoldUprightForce(0);
    }

    public void ReleaseControlOnMovementState()
    {
        // Only hero-faction characters release control; for other factions the message does
        // nothing.
        if (_movement.Unit.Faction == FactionType.Hero)
        {
            _movement.ReleaseControlOnMovementState();
        }
    }

    public void PlaySwishSound()
    {
        _movement.PlaySwishSound();
    }

    public void PlaySound(EffectSoundBank sound)
    {
        sound.Play(_movement.Torso.worldCenterOfMass);
    }

    public void Talk(float time)
    {
        _talkingHead.Talk(time);
    }

    public void Shout(AnimationMessageData messageData)
    {
        Talk(messageData.time);
        // Sparks start at the talking head, offset along facing by force.x / 64, move with force.x
        // mirrored plus force.y upward, and use size 1 when the data's size is zero or negative.
        SingletonBehaviour<EffectsController>.Instance.
            MakeSparks(
                _talkingHead.transform,
                _movement.FacingDirection * Vector3.right * messageData.force.x / 64,
                Vector3.right * messageData.force.x * _movement.FacingDirection + Vector3.up * messageData.force.y,
                15,
                messageData.size > 0 ? messageData.size : 1,
                _movement.Unit.Faction
            );

        // The sound is optional; with none only the talk and sparks happen.
        if (messageData.sound != null)
        {
            messageData.sound.Play(_movement.Head.transform.position);
        }

    }

    public void CauseFloorWideHeadaches()
    {
        // Both the headache effect and the ring are tied to the caster's floor.
        SingletonBehaviour<UnitManager>.Instance.CauseHeadachesAcrossFloor(_movement.Unit);
        SingletonBehaviour<EffectsController>.Instance.MakeMindAttackRing(_movement.Head.worldCenterOfMass, _movement.Unit.Floor);
    }

    public void ForcePush(AnimationMessageData messageData)
    {
        if (messageData == null)
        {
            Debug.LogError("Force push, null data " + _movement.CurrentMovementState.name);
            return;
        }
        // The boost needs a hero-faction caster, data marked as vocal and an existing
        // PassiveManager with the passive; it stretches range by 1.6 and velocity by 1.3.
        bool hasLoudMouthPassive = _movement.Unit.Faction == FactionType.Hero && messageData.isVocalEffect && SingletonBehaviour<PassiveManager>.HasInstance && SingletonBehaviour<PassiveManager>.Instance.HasLoudMouth();

        ForcePush(messageData.range * (hasLoudMouthPassive ? 1.6f : 1f), messageData.force * (hasLoudMouthPassive ? 1.3f : 1f), messageData.speed);
    }

    public void ForcePush(float range, Vector3 velocity, float explosionForce)
    {
        // The box centre lies half the range ahead of the head and its x half-extent is range/2,
        // so it spans from the head out to range ahead: range 4 facing -1 covers 0 to 4 units
        // left. Y and Z half-extents stay 1 and 2.
        var position = _movement.Head.worldCenterOfMass + _movement.FacingDirection * (range * 0.5f) * Vector3.right;
        Collider[] colliders = Physics.OverlapBox(position, new Vector3(range / 2, 1, 2), Quaternion.identity, _movement.Unit.Faction == FactionType.Hero ? 1024 : 512);
        // UnitManager narrows the colliders to enemy healths of this unit; each gets a zero-damage
        // Force hit with the mirrored velocity and explosionForce.
        List<Health> enemies = SingletonBehaviour<UnitManager>.Instance.GetAllEnemyHealthsInColliders(colliders, _movement.Unit);

        foreach (Health enemy in enemies)
        {
            enemy.TakeDamage(new Damage(_movement.Unit, 0, DamageType.Force, _movement.Torso, position, velocity.WithX(velocity.x * _movement.FacingDirection), null, explosionForce));
        }
    }

    public void ForceSuction(AnimationMessageData messageData)
    {
        var position = _movement.Torso.worldCenterOfMass;
        // Pull, not push: the box is centred on the torso, covering range/2 either side and 2.2 up
        // and down, and the mask for non-hero casters differs from ForcePush's.
        Collider[] colliders = Physics.OverlapBox(position, new Vector3(messageData.range / 2, 2.2f, 2), Quaternion.identity, _movement.Unit.Faction == FactionType.Hero ? 1024 : 1536);
        List<Health> affectedHealths = new List<Health>();

        foreach (var c in colliders)
        {
            var health = c.GetComponentInParent<Health>();
            if (health != null)
            {
                // Other factions are always affected, and specialEffect includes the caster's own
                // faction too; bodies on other floors are skipped.
                if (health.Unit.Faction != _movement.Unit.Faction || messageData.specialEffect)
                {
                    if (health.Unit.Floor == _movement.Unit.Floor)
                    {
                        var rb = c.GetComponentInParent<Rigidbody>();
                        if (rb != null)
                        {
                            // Light bodies get a weaker pull: mass 0.5 gets half of force.x, mass
                            // 1 or more the full value. Negating the force makes AddExplosionForce
                            // pull toward the head plus offset, with radius 1.4 × range and
                            // forwardForce as the upward modifier.
                            rb.AddExplosionForce(-messageData.force.x * (rb.mass < 1 ? rb.mass : 1), _movement.Head.worldCenterOfMass + messageData.offset, messageData.range * 1.4f, messageData.forwardForce, ForceMode.Impulse);
                            rb.AddForce(messageData.instantForce, ForceMode.VelocityChange);
                        }
                        // Every hit collider's body is pulled, but affectedHealths lets each
                        // Health take the damage only once.
                        if (!affectedHealths.Contains(health))
                        {
                            health.TakeDamage(new Damage(_movement.Unit, 0, DamageType.Force, _movement.Torso, position, Vector3.up * 0.4f, null, explosionForce: 3));
                            affectedHealths.Add(health);
                        }
                    }
                }
            }
        }
    }

    public void CauseThunderClap(float force)
    {
        // The midpoint between the two hand ends is both the query centre and the blast origin.
        var position = (_movement.LeftHandEnd.position + _movement.RightHandEnd.position) / 2;
        Collider[] colliders = Physics.OverlapSphere(position, 4f, _movement.Unit.Faction == FactionType.Hero ? 1024 : 512);
        List<Health> affectedHealths = new List<Health>();
        foreach (var c in colliders)
        {
            var health = c.GetComponentInParent<Health>();
            // Only enemies on the caster's own floor count.
            if (health != null && health.Unit.Faction != _movement.Unit.Faction && health.Unit.Floor == _movement.Unit.Floor)
            {
                if (!affectedHealths.Contains(health))
                {
                    // The damage has no source unit; each enemy Health takes it once and its head
                    // becomes fragile, while the impulse below reaches every matching body part.
                    health.TakeDamage(new Damage(null, 0, DamageType.Force, _movement.Torso, position, Vector3.up * 4, null, explosionForce: 3));
                    affectedHealths.Add(health);
                    health.Unit.Movement.HeadBecomeFragile();
                }
                var rb = c.GetComponentInParent<Rigidbody>();
                if (rb != null)
                {
                    rb.AddExplosionForce(force, position, 3, 1, ForceMode.Impulse);
                }
            }
        }

        // A second pass moves loose scenery on the ground and default layers within 3.4, using a
        // wider blast radius of 6.
        Collider[] environmentColliders = Physics.OverlapSphere(position, 3.4f, LayerMasks.Ground | LayerMasks.Default);
        List<Rigidbody> affectedBodies = new List<Rigidbody>();
        foreach (var c in environmentColliders)
        {
            var rb = c.GetComponentInParent<Rigidbody>();
            if (rb != null && !affectedBodies.Contains(rb))
            {
                // Floors are treated as 4 units tall: a body centred at y 9.5 gives
                // FloorToInt(2.375) = 2, so it moves only when the caster is on floor 2;
                // affectedBodies stops a body being pushed twice.
                if (Mathf.FloorToInt(rb.worldCenterOfMass.y / 4) == _movement.Unit.Floor)
                {
                    rb.AddExplosionForce(force, position, 6, 1, ForceMode.Impulse);
                    affectedBodies.Add(rb);
                }
            }
        }
    }

    public void TryGetUp()
    {
        _movement.TryGetUp();
    }

    public void MakeFart(AnimationMessageData data)
    {
        if (data.sound != null)
        {
            data.sound.Play(_movement.Torso.transform.position);
        }

        // The special variant applies only while the character counts as grounded by IsInAir(1,
        // 0).
        var specialEffect = data.specialEffect && !_movement.IsInAir(1, 0);

        if (data.instantForce.magnitude > 0.1f)
        { 
            // Any downward torso velocity is cancelled first, so a burst while falling starts its
            // vertical lift from rest; the grounded special variant adds 2 more upward.
            if (_movement.Torso.velocity.y < 0)
            {
                _movement.Torso.velocity += Vector3.up * (-_movement.Torso.velocity.y);
            }
            _movement.AddVelocityToAllBodies(data.instantForce.WithX(data.instantForce.x * _movement.FacingDirection) + (specialEffect ? (Vector3.up * 2) : Vector3.zero));
        }


        // Dividing by data.time ties the sustained push to the authored total: force 6 over time
        // 0.3 becomes 20.
        AddForceForTime.AddForce(_movement.Torso.gameObject, data.force.WithX(data.force.x * _movement.FacingDirection) / data.time, data.time);
        if (data.forwardForce != 0)
        {
            // An optional push along the torso's own forward axis, given a local offset forward
            // and slightly down and switched to a local direction.
            var forwardPush = AddForceForTime.AddForce(_movement.Torso.gameObject, data.forwardForce * _movement.Torso.transform.forward / data.time, data.time);
            forwardPush.SetLocalOffset(Vector3.forward - Vector3.up * 0.2f);
            forwardPush.SetLocalDirection();
        }

        // Facing is flipped around ForcePush so its box, which always extends ahead of the head,
        // lands behind the character; the old facing is restored straight after.
        var facingDir = _movement.FacingDirection;
        _movement.ForceFacingDirection(-facingDir);
        ForcePush(2.9f, Vector3.up * 0.4f, 3);
        _movement.ForceFacingDirection(facingDir);

        // Four Y-axis torques of alternating sign, each 0.15 long, with a last argument of 0.15,
        // 0.3 and 0.45 on the later three.
        AddTorqueForTime.AddTorque(_movement.Torso.gameObject, SnapAxis.Y, -data.speed, 0.15f);
        AddTorqueForTime.AddTorque(_movement.Torso.gameObject, SnapAxis.Y, data.speed, 0.15f, 0.15f);
        AddTorqueForTime.AddTorque(_movement.Torso.gameObject, SnapAxis.Y, -data.speed, 0.15f, 0.3f);
        AddTorqueForTime.AddTorque(_movement.Torso.gameObject, SnapAxis.Y, data.speed, 0.15f, 0.45f);
        // The cloud starts slightly behind the torso; its velocity is the mirrored data direction
        // (y set to 2 for the grounded special variant), one unit backward along facing, and four
        // times the torso's backward axis with z removed.
        SingletonBehaviour<EffectsController>.Instance.MakeFartCloud(_movement.Torso.worldCenterOfMass + _movement.Torso.transform.forward * -0.2f, data.direction.WithX(data.direction.x * _movement.FacingDirection).WithY(specialEffect ? 2f : data.direction.y) + Vector3.right * _movement.FacingDirection * -1f + _movement.Torso.transform.forward.WithZ(0) * -4);
        
        // The burst runs whenever specialEffect is set, airborne or not; the grounded check above
        // changes only the lift and cloud height.
        if (data.specialEffect)
        {
            SingletonBehaviour<CameraShake>.Instance.ShakeRumble(0.4f, 0.6f, 1.5f, 1f);
            StartCoroutine(EggMayoFartRoutine(data));
        }
    }

    private IEnumerator EggMayoFartRoutine(AnimationMessageData data)
    {
        // Aim is down and backward: facing 1 gives (-0.64, -0.64, 0), which times 25 has length
        // about 22.6, then each shot adds a random offset up to 8 long.
        var direction = new Vector3(_movement.FacingDirection * -0.64f, -0.64f, 0);
        SingletonBehaviour<EffectsController>.Instance.MakePooProjectile(_movement, _movement.Torso.worldCenterOfMass, (direction * 25) + Random.onUnitSphere * 8);
        // Five projectiles and three clouds are spread over about 0.48 using 0.08 and 0.16 waits;
        // each reads the torso's current position, so the stream follows the body.
        yield return new WaitForSeconds(0.08f);
        SingletonBehaviour<EffectsController>.Instance.MakePooProjectile(_movement, _movement.Torso.worldCenterOfMass, (direction * 25) + Random.onUnitSphere * 8);
        yield return new WaitForSeconds(0.08f);
        SingletonBehaviour<EffectsController>.Instance.MakeFartCloud(_movement.Torso.worldCenterOfMass + _movement.Torso.transform.forward * -0.2f, data.direction.WithX(data.direction.x * _movement.FacingDirection) + Vector3.right * _movement.FacingDirection * -1f + _movement.Torso.transform.forward.WithZ(0) * -4);
        SingletonBehaviour<EffectsController>.Instance.MakePooProjectile(_movement, _movement.Torso.worldCenterOfMass, (direction * 25) + Random.onUnitSphere * 8);
        yield return new WaitForSeconds(0.08f);
        SingletonBehaviour<EffectsController>.Instance.MakePooProjectile(_movement, _movement.Torso.worldCenterOfMass, (direction * 25) + Random.onUnitSphere * 8);
        yield return new WaitForSeconds(0.08f);
        SingletonBehaviour<EffectsController>.Instance.MakePooProjectile(_movement, _movement.Torso.worldCenterOfMass, (direction * 25) + Random.onUnitSphere * 8);
        SingletonBehaviour<EffectsController>.Instance.MakeFartCloud(_movement.Torso.worldCenterOfMass + _movement.Torso.transform.forward * -0.2f, data.direction.WithX(data.direction.x * _movement.FacingDirection) + Vector3.right * _movement.FacingDirection * -1f + _movement.Torso.transform.forward.WithZ(0) * -4);
        yield return new WaitForSeconds(0.16f);
        SingletonBehaviour<EffectsController>.Instance.MakeFartCloud(_movement.Torso.worldCenterOfMass + _movement.Torso.transform.forward * -0.2f, data.direction.WithX(data.direction.x * _movement.FacingDirection) + Vector3.right * _movement.FacingDirection * -1f + _movement.Torso.transform.forward.WithZ(0) * -4);
        yield return null;
    }

    public void CauseGossip(AnimationMessageData data)
    {

        // The box starts at the head, flattened to z 0, and extends range ahead, as in ForcePush.
        Collider[] colliders = Physics.OverlapBox(_movement.Head.worldCenterOfMass.WithZ(0) + _movement.FacingDirection * (data.range * 0.5f) * Vector3.right, new Vector3(data.range / 2, 1f, 2f), Quaternion.identity, _movement.Unit.Faction == FactionType.Hero ? 1024 : 512);
        List<Unit> enemies = SingletonBehaviour<UnitManager>.Instance.GetAllEnemyUnitsInColliders(colliders, _movement.Unit);
        Unit followToUnit = null;
        // At least two enemies are needed, one to become the decoy and the rest to attack it; with
        // one or none nothing happens.
        if (enemies.Count > 1)
        {
            int index = Random.Range(0, enemies.Count);
            followToUnit = enemies[index];
            // The chosen enemy turns neutral for data.time, drops its target and pauses input for
            // 0.4 before the optional state plays.
            followToUnit.AssignNewFaction(FactionType.Neutral, data.time);
            followToUnit.AI.ClearEnemyTarget();
            followToUnit.AI.PauseInput(0.4f);
            if (data.playMovementState != null)
            {
                followToUnit.Movement.PlayMovementState(data.playMovementState);
            }
        }

        if (followToUnit != null)
        {
            foreach (Unit enemy in enemies)
            {
                if (enemy != followToUnit)
                {
                    // Enemies without AI are left alone; the rest target the decoy for data.time,
                    // flash and pause.
                    if (enemy.AI != null)
                    {
                        enemy.AI.AssignNewEnemyTarget(followToUnit, data.time);
                        enemy.Movement.CharacterColors.Flash();
                        enemy.AI.PauseInput(0.4f);
                    }
                }
            }
        }
    }

    public void CauseSleepiness(AnimationMessageData data)
    {
        var headPosition = _movement.Head.worldCenterOfMass.WithZ(0);
        // This box is centred on the head, covering range/2 to both sides, matching the two sleep
        // lines drawn left and right with length range × speed.
        Collider[] colliders = Physics.OverlapBox(headPosition, new Vector3(data.range / 2, 1f, 2f), Quaternion.identity, _movement.Unit.Faction == FactionType.Hero ? 1024 : 512);
        List<Unit> enemies = SingletonBehaviour<UnitManager>.Instance.GetAllEnemyUnitsInColliders(colliders, _movement.Unit);
        SingletonBehaviour<EffectsController>.Instance.MakeSleepLine(headPosition + Vector3.right * 0.25f, Vector3.right * data.range * data.speed);
        SingletonBehaviour<EffectsController>.Instance.MakeSleepLine(headPosition + Vector3.left * 0.25f, Vector3.left * data.range * data.speed);

        // Walking backwards keeps indices valid while RemoveAt drops dead and airborne units.
        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            if (!enemies[i].Health.IsAlive || enemies[i].Movement.IsInAir(1, 0))
            {
                enemies.RemoveAt(i);
            }
        }

        // The extra variant needs data.extraSpecialEffect and a special state, and targets the
        // enemy farthest from the caster in x.
        if (enemies.Count > 0 && data.extraSpecialEffect && data.specialMovementState != null)
        {
            int furthestId = -1;
            float furthestXDist = 0;
            for (int i = 0; i < enemies.Count; i++)
            {
                if (enemies[i].Health.IsAlive && !enemies[i].Movement.IsInAir(1, 0))
                {
                    var dist = Mathf.Abs(enemies[i].Movement.Torso.worldCenterOfMass.x - _movement.Torso.worldCenterOfMass.x);
                    // The comparison is strict and starts from 0, so an enemy at exactly the
                    // caster's x is never chosen and furthestId can stay -1.
                    if (dist > furthestXDist)
                    {
                        furthestXDist = dist;
                        furthestId = i;
                    }
                }
            }
            if (furthestId >= 0)
            {
                // The farthest enemy gets the special state and data.time + 2 of stun, then leaves
                // the list so the loop below does not overwrite it.
                enemies[furthestId].Movement.PlayMovementState(data.specialMovementState, true);
                enemies[furthestId].Movement.SetStunTime(data.time + 2);
                enemies.RemoveAt(furthestId);
            }
        }

        foreach (Unit unit in enemies)
        {
            // Units rising at 1 or more are skipped; units already stunned keep their current
            // state but still have stun time set to data.time.
            if (unit.Health.IsAlive && !unit.Movement.IsInAir(1, 0) && unit.Movement.Torso.velocity.y < 1f)
            {
                if (!unit.Movement.IsStunned)
                {
                    unit.Movement.PlayMovementState(data.playMovementState, true);
                }
                unit.Movement.SetStunTime(data.time);
            }
        }
    }

    public void CauseMobJustice(AnimationMessageData data)
    {
        // hasBoss lets a wave be handled again on a floor already covered.
        List<Unit> enemies = SingletonBehaviour<UnitManager>.Instance.GetAllEnemiesOnFloor(_movement.Unit, false);
        bool hasBoss = false;
        if (enemies.Count > 0)
        {
            for (int i = enemies.Count - 1; i >= 0; i--)
            {
                if (enemies[i].IsBoss)
                {
                    hasBoss = true;
                }
            }
        }

        if (SingletonBehaviour<LevelGenerator>.HasInstance)
        {
            var floor = SingletonBehaviour<LevelGenerator>.Instance.GetFloor(_movement.Floor);
            // A wave is handled once per new highest floor, or on every call while a boss is
            // present; the record updates even when the floor has no elevator.
            if (hasBoss || floor.FloorNumber > _highestMobJusticeFloor)
            {
                _highestMobJusticeFloor = floor.FloorNumber;
                if (floor.Elevator != null)
                {
                    // The count is 1, plus 1 above floor 10, plus 1 on odd floors: floor 4 gives
                    // 1, floor 7 gives 2, floor 11 gives 3.
                    SingletonBehaviour<EnemySpawner>.Instance.SpawnNeutralWave(floor, 1 + (floor.FloorNumber > 10 ? 1 : 0) + floor.FloorNumber % 2);
                }
            }
        }

        // Redirection needs two or more enemies; the scan records whether any non-boss exists to
        // become the target.
        if (enemies.Count > 1)
        {
            bool hasNonBoss = false;
            for (int i = enemies.Count - 1; i >= 0; i--)
            {
                if (!enemies[i].IsBoss)
                {
                    hasNonBoss = true;
                }
            }
            Unit followToUnit = null;

            if (hasNonBoss)
            {
                // First choice is the enemy UnitManager returns as furthest for this facing,
                // accepted only if it is not a boss.
                Unit fromOppositeDir = SingletonBehaviour<UnitManager>.Instance.GetFurthestEnemyOnFloor(_movement.Unit, _movement.FacingDirection);
                if (fromOppositeDir != null && fromOppositeDir.IsBoss == false)
                {
                    followToUnit = fromOppositeDir;
                }
            }

            if (followToUnit == null && enemies.Count > 1 && hasNonBoss)
            {
                // The fallback draws random enemies: the loop goes on while the budget of 40
                // remains or the current pick is null or a boss, and hasNonBoss ensures a non-boss
                // can be drawn.
                int maxIter = 40;
                while (maxIter > 0 || (followToUnit == null || followToUnit.IsBoss))
                {
                    maxIter--;
                    int index = Random.Range(0, enemies.Count);
                    followToUnit = enemies[index];
                }
            }

            if (followToUnit != null)
            {
                followToUnit.AI.ClearEnemyTarget();
                // The target turns neutral for data.time and flees; a working unit is asked to
                // stop, otherwise it pauses and optionally plays the data's state.
                followToUnit.AssignNewFaction(FactionType.Neutral, data.time);
                followToUnit.AI.TransitionToFleeingState();
                if (followToUnit.Movement.IsBusyWorking())
                {
                    followToUnit.AI.TryStopWorking();
                }
                else
                {
                    followToUnit.AI.PauseInput(0.4f);
                    if (data.playMovementState != null)
                    {
                        followToUnit.Movement.PlayMovementState(data.playMovementState);
                    }
                }

                foreach (Unit enemy in enemies)
                {
                    if (enemy != followToUnit && enemy.Floor == followToUnit.Floor)
                    {
                        enemy.AI.PauseInput(0.4f);
                        // Other enemies on its floor attack it, bosses for data.time / 2.5, so a
                        // time of 5 gives bosses 2 and others 5.
                        enemy.AI.AssignNewEnemyTarget(followToUnit, enemy.IsBoss ? data.time / 2.5f : data.time);
                    }
                }
            }
        }
    }


    public void SayWords(AnimationMessageSpeachData speachData)
    {
        // Each call takes the next phrase from the speech data and may force a movement state as
        // well.
        _talkingHead.Talk(speachData.GetNextPhrase());
        if (speachData.playMovementState != null)
        {
            _movement.PlayMovementState(speachData.playMovementState, true);
        }
    }

    public void CreateSleepZ()
    {
        SingletonBehaviour<EffectsController>.Instance.
            CreateSleepZ(_movement.Head.worldCenterOfMass + new Vector3(0.12f, 0.2f, 0));
    }

    public void SpawnObject(GameObject gO)
    {
        // Spawned at the torso's centre of mass but parented to the character's parent, so it is
        // not a child of the body.
        Instantiate(gO, _movement.Torso.worldCenterOfMass, Quaternion.identity, _movement.transform.parent);
    }

    public void SpawnObjectAtHands(GameObject gO)
    {
        Instantiate(gO, (_movement.LeftHandEnd.position + _movement.RightHandEnd.position) / 2, Quaternion.identity, _movement.transform.parent);
    }

    public void SetupEarthquakeSlam()
    {
        // Each call attaches a trigger component to both hands and both legs.
        _movement.RightHand.gameObject.AddComponent<EarthquakeCollisionTriggerer>();
        _movement.LeftHand.gameObject.AddComponent<EarthquakeCollisionTriggerer>();
        _movement.RightLeg.gameObject.AddComponent<EarthquakeCollisionTriggerer>();
        _movement.LeftLeg.gameObject.AddComponent<EarthquakeCollisionTriggerer>();
    }

    public void SnortCocaine()
    {
        // Invulnerability applies to every faction; only heroes also get the time slow, started
        // 0.4 later with a value of 4.
        _movement.Health.SetInvulnerable(4.5f);
        if (_movement.Unit.Faction == FactionType.Hero)
        {
            StartCoroutine(SnortCocainRoutine());
        }
    }

    private IEnumerator SnortCocainRoutine()
    {
        yield return new WaitForSeconds(0.4f);
        SingletonBehaviour<SpecialAbilities>.Instance.CocaineTimeSlow(4f);

    }

    private void LevitateEverything(AnimationMessageData data)
    {
        SingletonBehaviour<CameraShake>.Instance.ShakeY(1, 2, 0.4f, true);
        // specialEffect widens the targets from enemies to every other unit on the floor.
        List<Unit> enemies = data.specialEffect ? SingletonBehaviour<UnitManager>.Instance.GetAllOtherUnitsOnFloor(_movement.Unit.Floor, _movement.Unit, true) : SingletonBehaviour<UnitManager>.Instance.GetAllEnemiesOnFloor(_movement.Unit, true);
        foreach (Unit otherUnit in enemies)
        {
            var distFromCaster = otherUnit.Position - _movement.Torso.worldCenterOfMass;
            // A zero-damage Force hit from just below the torso at the target's x, lifting by
            // instantForce.y and pushing away by a share of the x distance, 0.1 for special and
            // 0.4 otherwise: a unit 5 units right gets 0.5 or 2.
            otherUnit.Health.TakeDamage(new Damage(_movement.Unit, 0, DamageType.Force, null, _movement.Torso.worldCenterOfMass.PlusY(-0.6f).WithX(otherUnit.Position.x), Vector3.up * data.instantForce.y + Vector3.right * distFromCaster.x * (data.specialEffect ? 0.1f : 0.4f), null, 1));

            // Heroes are stunned for 0.5 only, other factions for the full data.time, and any unit
            // with AI panics.
            if (otherUnit.Faction == FactionType.Hero)
            {
                otherUnit.Movement.SetStunTime(0.5f);
            }
            else
            {
                otherUnit.Movement.SetStunTime(data.time);
            }

            if (otherUnit.AI != null)
            {
                otherUnit.AI.Panic();
            }
        }
        List<Rigidbody> alreadyMovedBodies = new List<Rigidbody>();

        // Scenery query: a box centred at y = floor·4 + 1.5 with x = z = 0 and half extents 10, 2,
        // 6; on floor 2 it spans y 7.5 to 11.5.
        var ground = Physics.OverlapBox(new Vector3(0, _movement.Unit.Floor * 4 + 1.5f, 0), new Vector3(10, 2, 6), Quaternion.identity, LayerMasks.Ground | LayerMasks.Default);
        foreach (var col in ground)
        {
            var rb = col.GetComponentInParent<Rigidbody>();
            if (rb != null && !alreadyMovedBodies.Contains(rb))
            {
                alreadyMovedBodies.Add(rb);
                // Lighter bodies get more lift: the scale 0.5 + 0.3/mass gives 0.8 at mass 1 and
                // 0.6 at mass 3; the point is moved randomly by up to 0.2 from the centre of mass.
                rb.AddForceAtPosition(Vector3.up * data.instantForce.y * (0.5f + 0.3f / rb.mass), rb.worldCenterOfMass + Random.onUnitSphere * 0.2f, ForceMode.VelocityChange);
            }
        }

        data.sound.Play(_movement.Torso.worldCenterOfMass);
        SingletonBehaviour<EffectsController>.Instance.LevitateEffects(_movement.Unit);

        // The coroutine receives the same two lists, which decide what floats and what gets
        // gravity back.
        StartCoroutine(LevitateRoutine(enemies, alreadyMovedBodies, data));
    }

    private IEnumerator LevitateRoutine(List<Unit> enemies, List<Rigidbody> alreadyMovedBodies, AnimationMessageData data)
    {
        float time = data.time;

        foreach (Rigidbody body in alreadyMovedBodies)
        {
            // Gravity is turned off for every lifted body and unit before the loop; the code after
            // the loop turns it back on for the same sets.
            body.useGravity = false;
        }

        foreach (Unit enemy in enemies)
        {
            enemy.Movement.ApplyGravityToAllBodies(false);
        }

        float specialCounter = 0;

        while (time > 0)
        {
            time -= Time.deltaTime;

            // With specialEffect, every 0.3 of elapsed time units on the floor near z 0 (|z| <
            // 0.2) not yet floating get the same hit and stun and are appended to enemies, so they
            // also float and are released later.
            if (data.specialEffect)
            {
                specialCounter += Time.deltaTime;
                if (specialCounter > 0.3f)
                {
                    // Subtracting 0.3 instead of resetting to 0 keeps the cadence even when a
                    // frame overshoots.
                    specialCounter -= 0.3f;
                    List<Unit> allThingsWithGravity = SingletonBehaviour<UnitManager>.Instance.GetAllOtherUnitsOnFloor(_movement.Unit.Floor, _movement.Unit, true);

                    foreach (Unit otherUnit in allThingsWithGravity)
                    {
                        if (!enemies.Contains(otherUnit) && Mathf.Abs(otherUnit.Position.z) < 0.2f)
                        {
                            var distFromCaster = otherUnit.Position - _movement.Torso.worldCenterOfMass;
                            otherUnit.Health.TakeDamage(new Damage(_movement.Unit, 0, DamageType.Force, null, _movement.Torso.worldCenterOfMass.PlusY(-0.6f).WithX(otherUnit.Position.x), Vector3.up * data.instantForce.y + Vector3.right * distFromCaster.x * (data.specialEffect ? 0.1f : 0.4f), null, 1));
                            otherUnit.Movement.ApplyGravityToAllBodies(false);
                            if (otherUnit.Faction == FactionType.Hero)
                            {
                                otherUnit.Movement.SetStunTime(0.5f);
                            }
                            else
                            {
                                otherUnit.Movement.SetStunTime(data.time);
                            }
                            if (otherUnit.AI != null)
                            {
                                otherUnit.AI.Panic();
                            }
                            enemies.Add(otherUnit);
                        }
                    }
                }
            }

            // p stays 1 for the first two thirds and then falls linearly to 0: with data.time 3 it
            // is 1 until time drops to 1, and 0.5 at time 0.5.
            float p = Mathf.Clamp01((time * 3) / data.time);

            foreach (Rigidbody body in alreadyMovedBodies)
            {
                if (body != null)
                {
                    // Velocity is damped by 1 - 3·deltaTime each frame, about 0.95 at 60 frames
                    // per second, and an upward change proportional to deltaTime and p holds
                    // bodies up; the null checks cover bodies destroyed during the effect.
                    body.velocity *= 1 - Time.deltaTime * 3f;
                    body.AddForce(Vector3.up * data.force.y * (0.5f + 0.3f / body.mass) * (Time.deltaTime * p), ForceMode.VelocityChange);
                }
            }

            foreach (Unit enemy in enemies)
            {
                if (enemy != null)
                {
                    // Only the torso and two spine bodies are damped and lifted, Spine2 with a
                    // larger factor of 2 against 1.5.
                    enemy.Movement.Torso.velocity *= 1 - Time.deltaTime * 3f;
                    enemy.Movement.Spine1.velocity *= 1 - Time.deltaTime * 3f;
                    enemy.Movement.Spine2.velocity *= 1 - Time.deltaTime * 3f;

                    enemy.Movement.Torso.AddForce(Vector3.up * data.force.y * (1.5f * Time.deltaTime * p), ForceMode.VelocityChange);
                    enemy.Movement.Spine1.AddForce(Vector3.up * data.force.y * (1.5f * Time.deltaTime * p), ForceMode.VelocityChange);
                    enemy.Movement.Spine2.AddForce(Vector3.up * data.force.y * (2f * Time.deltaTime * p), ForceMode.VelocityChange);
                }
            }
            // One loop pass per frame, resumed at frame end; time falls by deltaTime, so the
            // effect lasts about data.time.
            yield return new WaitForEndOfFrame();
        }


        foreach (Rigidbody body in alreadyMovedBodies)
        {
            if (body != null)
            {
                body.useGravity = true;
            }
        }

        foreach (Unit enemy in enemies)
        {
            if (enemy != null)
            {
                // Gravity returns to every floated unit, and non-heroes also get a fragile head as
                // the effect ends.
                enemy.Movement.ApplyGravityToAllBodies(true);
                if (enemy.Faction != FactionType.Hero)
                {
                    enemy.Movement.HeadBecomeFragile();
                }
            }
        }

        yield return null;
    }

    public void UseAmmo()
    {
        // Uses ammo without firing, unlike FireWeapon.
        _movement.TryUseAmmo();
    }
}
