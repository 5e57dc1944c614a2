/*
 * Lets the character climb a wall it pushes against. Entry records which horizontal directions
 * were held. Each frame, after the base mobile update, a jump releases control and jumps. After
 * 0.2 seconds, releasing a recorded direction or losing the wall ends the climb. While on the
 * wall, falling is cancelled and the torso is pushed up and into the wall.
 */
using UnityEngine;

/// <summary>
/// État permettant d'escalader les murs et obstacles
/// </summary>
public class WallClimbMovementState : MobileMovementState
{
    public float upwardClimbForce = 200;

    /// <summary>
    /// Set only on entry from the held input and never cleared here; both can be true if both
    /// directions were held.
    /// </summary>
    private bool _clingingLeft = false;
    private bool _clingingRight = false;

    public override void EnterState(CharacterMovement character, CharacterInput input, CharacterPhysics physics)
    {
        base.EnterState(character, input, physics);

        if (input.HoldingLeft())
        {
            _clingingLeft = true;
        }

        if (input.HoldingRight())
        {
            _clingingRight = true;
        }
    }

    /// <summary>
    /// Appel chaque image, gère l'escalade des murs en plus de l'appel à l'état movement state parent
    /// </summary>
    /// <param name="character">Le character déclenchant le movement state</param>
    /// <param name="input">Input du perso</param>
    /// <param name="physics">Physique du personnage</param>
    /// <param name="time">Temps dans le movement state</param>
    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        base.RunState(character, input, physics, time);

        // Sums the held directions, so holding both or neither yields zero.
        Vector3 direction = (input.HoldingLeft() ? Vector3.left : Vector3.zero) + (input.HoldingRight() ? Vector3.right : Vector3.zero);

        // Jump is checked before the 0.2 second wait, so it works from the first frame; control is
        // released before TryJump is called.
        if (input.PressJumpFixedUpdate())
        {
            takeFullControl = false;
            canInterrupt = true;
            character.TryJump();
            return;
        }

        if (time > 0.2f)
        {
            // && binds tighter than ||, so this exits as soon as any direction held on entry is
            // released.
            if (!input.HoldingLeft() && _clingingLeft || !input.HoldingRight() && _clingingRight)
            {
                character.ExitState();
                return;
            }

            // Both wall checks, at 0.4 and 0.8 as the second argument, must pass for climbing to
            // continue.
            if (character.IsNearWall(direction, 0.4f, 1) && character.IsNearWall(direction, 0.8f, 1))
            {
                if (character.Torso.velocity.y < 0)
                {
                    character.Torso.velocity = character.Torso.velocity.WithY(0);
                }
                // The impulse scales with frame time: with the default 200 and a 0.02 second
                // frame, it adds 4 units of upward momentum.
                character.Torso.AddForce(Vector3.up * upwardClimbForce * Time.deltaTime, ForceMode.Impulse);
                if (character.Torso.velocity.y < -1)
                {
                    character.Torso.velocity = Vector3.Lerp(character.Torso.velocity, character.Torso.velocity.WithY(1), Time.deltaTime * 12);
                }
                if (input.HoldingLeft())
                {
                    character.Torso.AddForce(Vector3.left * 100 * Time.deltaTime, ForceMode.Impulse);
                }
                else if (input.HoldingRight())
                {
                    character.Torso.AddForce(Vector3.right * 100 * Time.deltaTime, ForceMode.Impulse);
                }
            }
            else
            {
                // Off the wall, a check at -0.25 that still finds it adds an 8 unit upward
                // velocity change; the state ends either way.
                if (character.IsNearWall(direction, -0.25f, 1))
                {
                    character.Torso.AddForce(Vector3.up * 8, ForceMode.VelocityChange);
                }
                character.ExitState();
            }
        }
    }

    public override void CopyValues(CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);
        upwardClimbForce = (copyPrefab as WallClimbMovementState).upwardClimbForce;
    }
}
