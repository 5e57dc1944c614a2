/*
 * Keeps a character limp while it is stunned, optionally letting its uprightness and facing forces
 * decay, then picks what follows: tumbleState for a fast torso, getUpState when grounded and
 * tipped over, or else a plain exit. A null target skips its branch.
 */
using UnityEngine;

public class StunnedMovementState : CharacterMovementState
{
    public CharacterMovementState tumbleState;

    public CharacterMovementState getUpState;

    public bool decreaseUprightness;

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        if (decreaseUprightness)
        {
            // MoveTowards lowers each multiplier by at most 1 per second and stops at 0; these are
            // this state's own fields, so the decay carries over from frame to frame.
            holdUprightForceM = Mathf.MoveTowards(holdUprightForceM, 0f, Time.deltaTime);
            facingDirectionM = Mathf.MoveTowards(facingDirectionM, 0f, Time.deltaTime);
            physics.SetHoldUprightForce(holdUprightForceM);
            physics.SetFacingForceM(facingDirectionM);
        }
        if (!character.IsStunned)
        {
            // Tumble is checked first, so a torso moving faster than 7 tumbles even when it is
            // lying on the ground.
            if (tumbleState != null && character.Torso.velocity.magnitude > 7f)
            {
                character.PlayMovementState(tumbleState, true, -1);
            }
            else if (getUpState != null && !character.IsInAir(0.9f) && character.Torso.transform.up.y < 0.5f)
            {
                character.PlayMovementState(getUpState, true, -1);
            }
            else
            {
                character.ExitState();
            }
        }
    }

    public override void CopyValues(CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);
        tumbleState = (copyPrefab as StunnedMovementState).tumbleState;
        getUpState = (copyPrefab as StunnedMovementState).getUpState;
        decreaseUprightness = (copyPrefab as StunnedMovementState).decreaseUprightness;
    }

    /// <summary>
    /// Also holds for SlappedMovementState, which does not override this.
    /// </summary>
    public override bool ShouldDamageOnCollision()
    {
        return true;
    }
}
