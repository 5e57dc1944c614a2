/*
 * Base condition asset whose Evaluate returns true unless a subclass overrides it.
 */
using UnityEngine;

public class MovementStateCondition : ScriptableObject
{
    public CharacterMovementState alternateState;

    public virtual bool Evaluate(CharacterMovement character)
    {
        return true;
    }
}
