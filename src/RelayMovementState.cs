/*
 * A movement state that keeps the inherited velocity slowdown running and, once its own timer
 * passes duration, hands control to nextState while passing on the current combo index. CopyValues
 * takes both fields from a prefab of the same type.
 */
using UnityEngine;

public class RelayMovementState : SlowMovementMovementState
{
    public float duration = 0.3f;

    public CharacterMovementState nextState;

    public override void EnterState(CharacterMovement character, CharacterInput input, CharacterPhysics physics)
    {
        base.EnterState(character, input, physics);
    }

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        base.RunState(character, input, physics, time);
        // With the default 0.3, the switch happens on the first frame where time exceeds 0.3 s.
        if (time > duration)
        {
            character.PlayMovementState(nextState, true, _comboIndex);
        }
    }

    public override void CopyValues(CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);
        // The cast requires copyPrefab to be a RelayMovementState; with any other type it yields
        // null and this line throws.
        duration = (copyPrefab as RelayMovementState).duration;
        nextState = (copyPrefab as RelayMovementState).nextState;
    }
}
