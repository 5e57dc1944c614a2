/*
 * Holds a character in a stagger: for dampeningDuration it damps horizontal x speed, switches to
 * fallState if the torso rises fast or the character is airborne, and otherwise exits after
 * staggeredDuration. The fall check comes first, so it wins even once the stagger time has ended.
 */
using UnityEngine;

public class StaggeredMovementState : CharacterMovementState
{
    public float staggeredDuration = 0.6f;

    public float dampeningLerpM = 8f;

    public float dampeningDuration = 0.4f;

    public CharacterMovementState fallState;

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        base.RunState(character, input, physics, time);
        // A dampeningLerpM of zero or less switches the damping off entirely.
        if (dampeningLerpM > 0f && time < dampeningDuration)
        {
            // Only x is scaled: with the default 8 at 60 fps the factor is 1 - 8/60, removing
            // about 13% of x speed per frame while y and z are kept.
            character.Torso.velocity = character.Torso.velocity.WithX(character.Torso.velocity.x * (1f - dampeningLerpM * Time.deltaTime));
        }
        if (character.Torso.velocity.y > 5f || character.IsInAir(1.2f))
        {
            character.PlayMovementState(fallState, true, -1);
        }
        else if (time > staggeredDuration)
        {
            character.ExitState();
        }
    }

    public override void CopyValues(CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);
        StaggeredMovementState staggeredMovementState = copyPrefab as StaggeredMovementState;
        staggeredDuration = staggeredMovementState.staggeredDuration;
        dampeningLerpM = staggeredMovementState.dampeningLerpM;
        dampeningDuration = staggeredMovementState.dampeningDuration;
        fallState = staggeredMovementState.fallState;
    }
}
