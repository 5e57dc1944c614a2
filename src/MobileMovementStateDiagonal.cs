/*
 * Moves the torso toward run speed while left or right is held, easing X and Z toward the same
 * target so the movement is diagonal. With no horizontal input, X alone eases toward zero.
 */
using UnityEngine;

public class MobileMovementStateDiagonal : CharacterMovementState
{
    public float lerpSpeedStrength = 12f;

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        if (input.HoldingLeft() || input.HoldingRight())
        {
            character.CalculateFacingDirection();
            LerpToVelocity(character, character.RunSpeed * character.FacingDirection);
        }
        else
        {
            // Stopping uses a fixed rate of 24 × deltaTime, about 0.4 of the gap per frame at 60
            // fps.
            character.Torso.velocity = character.Torso.velocity.WithX(
                Mathf.Lerp(character.Torso.velocity.x, 0, Time.deltaTime * 24));
        }
    }

    private void LerpToVelocity(CharacterMovement character, float velocityX)
    {
        // With lerpSpeedStrength 12 at 60 fps, about 20% of the gap closes each frame. Z uses the
        // same target as X.
        character.Torso.velocity = character.Torso.velocity.WithX(Mathf.Lerp(character.Torso.velocity.x, velocityX, Time.deltaTime * lerpSpeedStrength)).WithZ(
            Mathf.Lerp(character.Torso.velocity.z, velocityX, Time.deltaTime * lerpSpeedStrength));
    }

    public override void CopyValues(CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);
        lerpSpeedStrength = ((MobileMovementStateDiagonal)copyPrefab).lerpSpeedStrength;
    }
}
