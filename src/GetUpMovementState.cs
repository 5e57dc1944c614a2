/*
 * Picks a front or back get-up animation from how the fallen torso is tilted and then helps the
 * body rise. During roughly the first 0.4 seconds it pushes the torso with paired opposite forces.
 * EnterState sets the direction flags, RunState reads them to choose which end of the torso gets
 * lifted, and PerformAction clears them while restoring the full upright and height-keeping
 * settings.
 */
using UnityEngine;

public class GetUpMovementState : SlowMovementMovementState
{
    public string getUpFrontAnimationState;
    public string getUpBackAnimationState;

    private bool gettingUpFromFront;
    private bool gettingUpFromBack;
    public float correctionForce = 200;

    public override void EnterState(CharacterMovement character, CharacterInput input, CharacterPhysics physics)
    {
        // Treated as front when the torso's forward axis points below 0.33 in world Y. For
        // example, a forward.y of -1 takes this branch, while 1 takes the back branch.
        if (character.Torso.transform.forward.y < 0.33f)
        {
            fullBodyAnimationState = getUpFrontAnimationState;
            gettingUpFromFront = true;
            gettingUpFromBack = false;
        }
        else
        {
            fullBodyAnimationState = getUpBackAnimationState;
            gettingUpFromBack = true;
            gettingUpFromFront = false;
        }
        
        // The animation field and flags are already set when the base entry runs.
        base.EnterState(character, input, physics);

        if (gettingUpFromBack)
        {
            // This runs after base.EnterState, so back get-ups finish entry with the inherited
            // offset lowered by 0.12.
            physics.SetMaintainHeightOffset(maintainHeightOffset - 0.12f);
        }
    }

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        base.RunState(character, input, physics, time);

        // Each pair pushes opposite ends of the torso, one unit forward and back, which pitches
        // it. The upward push is 1.2 times the downward one, so the torso also gains net lift.
        // With correctionForce 200 and deltaTime 0.02, that is +4.8 and -4.0 of velocity change,
        // regardless of mass.
        if (gettingUpFromBack && time < 0.4f)
        {
            character.Torso.AddForceAtPosition(Vector3.up * (correctionForce * 1.2f) * Time.deltaTime,
                character.Torso.transform.TransformPoint(Vector3.forward), ForceMode.VelocityChange);
            character.Torso.AddForceAtPosition(Vector3.down * correctionForce * Time.deltaTime,
                character.Torso.transform.TransformPoint(Vector3.back), ForceMode.VelocityChange);
        }

        if (gettingUpFromFront && time < 0.4f)
        {
            character.Torso.AddForceAtPosition(Vector3.down * correctionForce * Time.deltaTime,
                character.Torso.transform.TransformPoint(Vector3.forward), ForceMode.VelocityChange);
            character.Torso.AddForceAtPosition(Vector3.up * (correctionForce * 1.2f) * Time.deltaTime,
                character.Torso.transform.TransformPoint(Vector3.back), ForceMode.VelocityChange);
        }
    }

    public override void PerformAction(CharacterMovement character, CharacterPhysics physics, int actionCount, AnimationMessageData data = null)
    {
        base.PerformAction(character, physics, actionCount, null);

        // Clearing both flags stops the correction forces even if less than 0.4 s has passed.
        gettingUpFromBack = false;
        gettingUpFromFront = false;
        physics.SetHoldUprightForce(1f);
        physics.SetMaintainHeightComponents(true);
    }

    public override void CopyValues(CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);
        // A prefab of another state type makes this cast throw.
        GetUpMovementState copyState = (GetUpMovementState) copyPrefab;
        getUpFrontAnimationState = copyState.getUpFrontAnimationState;
        getUpBackAnimationState = copyState.getUpBackAnimationState;
        correctionForce = copyState.correctionForce;
    }
}
