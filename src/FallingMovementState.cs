/*
 * Keeps a character falling until it is grounded and minTime has passed. After that it exits,
 * stands up through getUpState, or relaxes through relaxState when stunned. Entry can turn
 * horizontal speed into leg forces, PerformAction weakens facing and joint forces, and exit can
 * release electricity.
 */
using UnityEngine;

public class FallingMovementState : CharacterMovementState
{
    public float minTime;

    public bool convertLegMovementToUpwardsMovement;

    public CharacterMovementState getUpState;
    public CharacterMovementState relaxState;

    public bool releaseElectricity;

    public override void EnterState(CharacterMovement character, CharacterInput input, CharacterPhysics physics)
    {
        base.EnterState(character, input, physics);

        if (convertLegMovementToUpwardsMovement) {
            // With X speed 4 and facing 1, each leg gets a force of (−4, 8, 0). The left leg's
            // force has a delay of 0.2, so the two legs are staggered.
            float upwards = Mathf.Abs(character.Torso.velocity.x);

            AddForceForTime.AddForce(character.RightLeg.gameObject, (Vector3.up * upwards * 2f + Vector3.right * character.FacingDirection * -upwards), 0.5f);
            AddForceForTime.AddForce(character.LeftLeg.gameObject, (Vector3.up * upwards * 2f + Vector3.right * character.FacingDirection * -upwards), 0.5f).delay = 0.2f;
        }
    }

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time) {
        if (!character.IsInAir(0.9f) && time >= minTime) {
            // Landing only counts once speed is under 5, unless releaseElectricity is set, which
            // skips the speed check.
            if (character.Torso.velocity.magnitude < 5f || releaseElectricity) { 
                // Without a getUpState, or when the torso is upright enough (its up vector has a Y
                // above 0.66), the state simply exits.
                if (getUpState == null || character.Torso.transform.up.y > 0.66f) {
                    character.ExitState();
                } else if (!character.IsStunned) {
                    character.PlayMovementState(getUpState, true);
                } else if (relaxState != null) {
                    // A stunned character with no relaxState stays in this state and is checked
                    // again next frame.
                    character.PlayMovementState(relaxState, true);
                }
            }
        }
    }

    public override void ExitState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time) {
        // The base exit runs before electricity is released.
        base.ExitState(character, input, physics, time);
        
        if (releaseElectricity) {
            character.ReleaseElectricity();
        }
    }

    public override void CopyValues(CharacterMovementState copyPrefab) {
        base.CopyValues(copyPrefab);
        minTime = ((FallingMovementState)copyPrefab).minTime;
        convertLegMovementToUpwardsMovement = ((FallingMovementState)copyPrefab).convertLegMovementToUpwardsMovement;
        getUpState = ((FallingMovementState)copyPrefab).getUpState;
        releaseElectricity = ((FallingMovementState)copyPrefab).releaseElectricity;
        relaxState = ((FallingMovementState)copyPrefab).relaxState;
    }

    public override void PerformAction(CharacterMovement character, CharacterPhysics physics, int actionCount, AnimationMessageData data = null)
    {
        base.PerformAction(character, physics, actionCount, null);
        // Facing force is turned off and the joint follow forces drop to 30% of their configured
        // multipliers, which loosens the limbs.
        physics.SetFacingForceM(0f);
        physics.SetArmsJointForces(armsJointFollowForceM * 0.3f);
        physics.SetLegJointForces(legJointFollowForceM * 0.3f);
    }
}
