/*
 * Damps torso velocity for the first slowForTime seconds of the state and does nothing afterwards;
 * subclasses get the slowdown by calling base.RunState.
 */
using UnityEngine;

public class SlowMovementMovementState : CharacterMovementState
{
    public float slowForTime = 0.3f;

    public float slowAmount = 20f;

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        if (time < slowForTime)
        {
            // Each frame scales velocity by 1 - slowAmount * deltaTime; with the default 20 at 60
            // fps that is 1 - 20/60, keeping about two thirds per frame.
            character.Torso.velocity = character.Torso.velocity * (1f - slowAmount * Time.deltaTime);
        }
    }

    public override void CopyValues(CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);
        SlowMovementMovementState slowMovementMovementState = copyPrefab as SlowMovementMovementState;
        slowForTime = slowMovementMovementState.slowForTime;
        slowAmount = slowMovementMovementState.slowAmount;
    }
}
