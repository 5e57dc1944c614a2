/*
 * Holds the character in place while it turns. Each frame, horizontal torso velocity eases toward
 * zero, and the state ends once the torso's forward x sign matches the facing direction.
 */
using UnityEngine;

public class TurnAroundMovementState : CharacterMovementState
{
    public override void EnterState (CharacterMovement character, CharacterInput input, CharacterPhysics physics)
    {
        base.EnterState (character, input, physics);
    }

    public override void RunState (CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        character.Torso.velocity = character.Torso.velocity.WithX(Mathf.Lerp(character.Torso.velocity.x, 0, Time.deltaTime * 24));
        // Mathf.Sign returns 1 for zero, so a forward x of exactly zero counts as facing right.
        if ((int)Mathf.Sign(character.Torso.transform.forward.x) == character.FacingDirection)
        {
            character.ExitState();
        }
    }
}
