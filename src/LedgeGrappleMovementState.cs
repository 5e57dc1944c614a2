/*
 * Holds a character on a ledge while it keeps facing the side it grabbed, pushing it up and
 * sideways to climb. Base mobile logic runs first each frame, then input is checked in priority
 * order. A change of facing exits; jump, letting go (down or no horizontal input) and secondary
 * all clear takeFullControl and set canInterrupt so other states can take over; primary tries an
 * attack.
 */
using UnityEngine;

public class LedgeGrappleMovementState : MobileMovementState
{
    private float startY;
    
    /// <summary>
    /// The facing recorded at entry, used both to spot a turn-around and as the direction for the
    /// wall check.
    /// </summary>
    private int climbingDirection;

    public override void EnterState(CharacterMovement character, CharacterInput input, CharacterPhysics physics)
    {
        base.EnterState(character, input, physics);
        startY = character.Torso.position.y;
        climbingDirection = character.FacingDirection;
    }

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        base.RunState(character, input, physics, time);

        if (character.FacingDirection != climbingDirection)
        {
            character.ExitState();
        }
        else if (input.PressJump())
        {
            takeFullControl = false;
            canInterrupt = true;
            character.TryJump();
        }
        else if (input.HoldingDown() || (!input.HoldingLeft() && !input.HoldingRight()))
        {
            takeFullControl = false;
            canInterrupt = true;
        }
        else if (input.PressPrimary())
        {
            Debug.Log("Try attack while ledge grappling");
            character.TryAttack(true);
        }
        else if (input.PressSecondary())
        {
            // The attack input is cleared so the secondary press is not picked up later as an
            // attack.
            input.ClearAttackInput();
            takeFullControl = false;
            canInterrupt = true;
        }
        else
        {
            // The first 0.15 s are left to the base logic; after that, falling is cancelled and
            // climbing forces apply each frame.
            if (time > 0.15f)
            {
                if (character.Torso.velocity.y < 0f)
                {
                    character.Torso.velocity = character.Torso.velocity.WithY(0f);
                }

                if (character.HasHandNearGround())
                {
                    // An impulse of 380 × deltaTime each frame acts like a steady upward force of
                    // 380, plus 200 sideways in the held direction.
                    character.Torso.AddForce(Vector3.up * 380f * Time.deltaTime, ForceMode.Impulse);
                    if (input.HoldingLeft())
                    {
                        character.Torso.AddForce(Vector3.left * 200 * Time.deltaTime, ForceMode.Impulse);
                    }
                    else if (input.HoldingRight())
                    {
                        character.Torso.AddForce(Vector3.right * 200 * Time.deltaTime, ForceMode.Impulse);
                    }
                }
                else if (character.AreHandsTouchingGround())
                {
                    character.Torso.AddForce(Vector3.up * 380f * Time.deltaTime, ForceMode.Impulse);
                    if (input.HoldingLeft())
                    {
                        character.Torso.AddForce(Vector3.left * 200 * Time.deltaTime, ForceMode.Impulse);
                    }
                    else if (input.HoldingRight())
                    {
                        character.Torso.AddForce(Vector3.right * 200 * Time.deltaTime, ForceMode.Impulse);
                    }
                }

                // Once no wall is found toward climbingDirection, the ledge counts as cleared, and
                // control is handed back before exiting.
                if (!character.IsNearWall(new Vector3(climbingDirection, 0, 0), -0.3f, 1))
                {
                    takeFullControl = false;
                    canInterrupt = true;
                    
                    character.ExitState();
                }
            }
        }
    }
}
