/*
 * A stun variant that drops the facing force to minFacingDirection on entry, then after 0.34 s
 * ramps it back toward the prefab's facingDirectionM over a third of a second. This runs before
 * the stun logic in the base RunState, which may end the state.
 */
using UnityEngine;

public class SlappedMovementState : StunnedMovementState
{
    public float minFacingDirection;

    /// <summary>
    /// Limits the leg-correction check to one run; nothing in this class clears it again.
    /// </summary>
    private bool _checkedCharacter;

    public override void EnterState(CharacterMovement character, CharacterInput input, CharacterPhysics physics)
    {
        base.EnterState(character, input, physics);
        physics.SetFacingForceM(minFacingDirection);
    }

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        if (time > 0.34f)
        {
            if (!_checkedCharacter)
            {
                _checkedCharacter = true;
                // Leg correction is turned on only for living characters whose maxHealth is above
                // 3.
                if (character.Health.maxHealth > 3f && character.Health.IsAlive)
                {
                    character.CharacterPhysics.SetLegCorrection(true);
                }
            }
            // The factor is (time - 0.34) * 3 clamped to 0..1: at time 0.5 it is 0.48, so with a
            // minimum of 0 and a prefab value of 1 the force is 0.48, and it reaches the prefab
            // value at about 0.673 s.
            physics.SetFacingForceM(minFacingDirection + (prefab.facingDirectionM - minFacingDirection) * Mathf.Clamp((time - 0.34f) * 3f, 0f, 1f));
        }
        base.RunState(character, input, physics, time);
    }

    public override void CopyValues(CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);
        minFacingDirection = (copyPrefab as SlappedMovementState).minFacingDirection;
    }

    public override void ExitState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        base.ExitState(character, input, physics, time);
    }
}
