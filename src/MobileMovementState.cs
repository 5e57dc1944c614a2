/*
 * Moves a character horizontally from left and right input, easing torso velocity rather than
 * setting it. On slopes it also adds upward velocity. Two downward sphere casts, 0.25 to each side
 * of a point just below the torso, measure the ground slope. A steep enough slope in the facing
 * direction switches to a full-vector lerp that adds climb speed. Otherwise only X is eased,
 * toward run speed with input or toward zero without it.
 */
using UnityEngine;

public class MobileMovementState : CharacterMovementState
{
    public float lerpSpeedStrength = 12f;

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        if (input.HoldingLeft() || input.HoldingRight())
        {
            character.CalculateFacingDirection();

            RaycastHit rightHit;
            bool rightFoundGround =
                Physics.SphereCast(
                    new Ray(character.Torso.transform.TransformPoint(Vector3.down * 0.1f).PlusX(-0.25f), Vector3.down), 0.12f,
                    out rightHit, 1.5f, LayerMasks.Ground | 32768);

            RaycastHit leftHit;
            bool leftFoundGround =
                Physics.SphereCast(
                    new Ray(character.Torso.transform.TransformPoint(Vector3.down * 0.1f).PlusX(0.25f), Vector3.down), 0.12f,
                    out leftHit, 1.5f, LayerMasks.Ground | 32768);

            if (rightFoundGround && leftFoundGround)
            {
                Vector3 rightToLeft = leftHit.point - rightHit.point;
                // This is the sine of the slope between the two hits. For example, hits at
                // (-0.25,0) and (0.25,0.1) give (0.5,0.1), a magnitude of about 0.51 and an angle
                // of about 0.196.
                float angle = rightToLeft.y / rightToLeft.magnitude;
                // Climb help applies only when the ground rises in the facing direction. With the
                // hits above, facing +1 and RunSpeed 5, the target is (3.5, about 0.98, 0).
                if (angle > 0.1f && character.FacingDirection > 0) // up right
                {
                    LerpToVelocity(character, new Vector3(character.RunSpeed * character.FacingDirection * 0.7f, character.RunSpeed * Mathf.Abs(angle * 1f), 0));
                }
                else if (angle < -0.1f && character.FacingDirection < 0)
                {
                    LerpToVelocity(character, new Vector3(character.RunSpeed * character.FacingDirection * 0.7f, character.RunSpeed * Mathf.Abs(angle * 1f), 0));
                }
                else
                {
                    // Flat ground, downhill, or only one cast hitting falls back to easing X
                    // alone.
                    LerpToVelocity(character, character.RunSpeed * character.FacingDirection);
                }
            }
            else
            {
                LerpToVelocity(character, character.RunSpeed * character.FacingDirection);
            }
        }
        else
        {
            // Without input, X eases to zero at a fixed rate of 24, not lerpSpeedStrength.
            character.Torso.velocity = character.Torso.velocity.WithX(
                Mathf.Lerp(character.Torso.velocity.x, 0, Time.deltaTime * 24));
        }
    }

    private void LerpToVelocity(CharacterMovement character, float velocityX)
    {
        character.Torso.velocity = character.Torso.velocity.WithX(
            Mathf.Lerp(character.Torso.velocity.x, velocityX, Time.deltaTime * lerpSpeedStrength));
    }

    private void LerpToVelocity(CharacterMovement character, Vector3 velocity)
    {
        // Unlike the float overload, this also eases Y and Z, so Z speed is pulled toward 0.
        character.Torso.velocity = Vector3.Lerp(character.Torso.velocity, velocity,
            Time.deltaTime * lerpSpeedStrength);
    }

    public override void CopyValues(CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);
        lerpSpeedStrength = ((MobileMovementState)copyPrefab).lerpSpeedStrength;
    }
}
