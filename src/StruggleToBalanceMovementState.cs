/*
 * Keeps mobile movement but lowers leg joint force by 0.7 per second from legJointFollowForceM,
 * clamped to 0..1; starting from 1 it reaches zero at about 1.43 s.
 */
using UnityEngine;

public class StruggleToBalanceMovementState : MobileMovementState
{
    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        base.RunState(character, input, physics, time);
        physics.SetLegJointForces(Mathf.Clamp01(legJointFollowForceM - time * 0.7f));
    }
}
