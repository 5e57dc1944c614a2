/*
 * Drives a roll while mobile movement keeps running: each frame it spins the torso about its local
 * right axis and pushes points on either side of it in opposite directions, mirrored by
 * FacingDirection. The state ends once the head rises back above the torso.
 */
using UnityEngine;

public class RollingMovementState : MobileMovementState
{
    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        base.RunState(character, input, physics, time);
        character.Torso.AddRelativeTorque(Vector3.right * (200f * Time.deltaTime), ForceMode.Impulse);
        // Forward at one side and backward at the other form a force couple that twists the torso
        // about the vertical.
        character.Torso.AddForceAtPosition(Vector3.forward * 50f * Time.deltaTime, character.Torso.transform.TransformPoint(Vector3.left * character.FacingDirection), ForceMode.Impulse);
        character.Torso.AddForceAtPosition(Vector3.back * 50f * Time.deltaTime, character.Torso.transform.TransformPoint(Vector3.right * character.FacingDirection), ForceMode.Impulse);
        // All three must hold at once: more than 0.2 s in, the head moving upward, and the head
        // more than 0.2 above the torso's centre of mass.
        if (time > 0.2f && character.Head.velocity.y > 0f && character.Head.transform.position.y > character.Torso.worldCenterOfMass.y + 0.2f)
        {
            character.ExitState();
        }
    }
}
