/*
 * Briefly steers a character after it has been thrown. Leg correction is on only while no
 * horizontal direction is held, both on entry and every frame. Horizontal torso velocity eases
 * toward a target each frame, and the state ends after 0.3 seconds of state time.
 */
using UnityEngine;

/// <summary>
/// État court du personnage après avoir été lancé.
/// </summary>
public class ThrownMovementState : CharacterMovementState
{
    public override void EnterState(CharacterMovement character, CharacterInput input, CharacterPhysics physics)
    {
        base.EnterState(character, input, physics);

        physics.SetLegCorrection(!input.HoldingLeftOrRight());
    }

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        character.CalculateFacingDirection();
        // The target is a drift of 3 against the facing direction plus 14 for each held direction;
        // facing right while holding right gives -3 + 14 = 11.
        character.Torso.velocity = character.Torso.velocity.WithX(Mathf.Lerp(character.Torso.velocity.x, -character.FacingDirection * 3 + (input.HoldingLeft() ? -14 : 0) + (input.HoldingRight() ? 14 : 0), Time.deltaTime * 24));

        physics.SetLegCorrection(!input.HoldingLeftOrRight());

        if (time > 0.3f)
        {
            character.ExitState();
        }
    }

    private void LerpToVelocity(CharacterMovement character, float velocityX)
    {
        character.Torso.velocity = character.Torso.velocity.WithX(Mathf.Lerp(character.Torso.velocity.x, velocityX, Time.deltaTime * 12));
    }
}
