/*
 * Slows the torso for slowForTime by multiplying velocity each frame by 1 − slowAmount ×
 * deltaTime, and on the animation's action event tells the Experience singleton to double
 * experience for numberOfDeaths.
 */
using UnityEngine;

public class ExperienceIncreaseMovementState : SlowMovementMovementState
{
    public int numberOfDeaths = 1;

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        if (time < slowForTime)
        {
            // For example, a slowAmount of 3 at a deltaTime of 0.02 keeps 94% of the velocity each
            // frame.
            character.Torso.velocity *= 1 - slowAmount * Time.deltaTime;
        }
    }

    public override void PerformAction(CharacterMovement character, CharacterPhysics physics, int actionCount, AnimationMessageData data = null)
    {
        base.PerformAction(character, physics, actionCount, null);
        SingletonBehaviour<Experience>.Instance.DoubleExperienceFor(numberOfDeaths);
    }

    public override void CopyValues(CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);
        ExperienceIncreaseMovementState copyState = (ExperienceIncreaseMovementState) copyPrefab;
        numberOfDeaths = copyState.numberOfDeaths;
    }
}
