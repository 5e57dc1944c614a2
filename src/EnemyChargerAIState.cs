/*
 * Steers an enemy toward its target unit. Update sets the shared direction field from the target's
 * position relative to the unit, and GetInput turns that field into left, right and jump presses.
 * When both units are on the same floor and within 3 units vertically, the enemy walks toward the
 * target and switches to EnemyAttackState once it is in range. Otherwise it looks for a ledge to
 * drop off toward a lower target, or turns to face the target. A missing target, or one with no
 * torso, sends the AI back to idle.
 */
using UnityEngine;

public class EnemyChargerAIState : EnemyAIState
{
    bool hasReachedPlayer;
    /// <summary>
    /// Written by Update and read by GetInput: x is -1, 0 or 1, and y is 0 or 1, where 1 asks for a
    /// jump.
    /// </summary>
    Vector3 direction;

    public override void GetInput(EnemyAI ai, ref bool up, ref bool down, ref bool left, ref bool right, ref bool primary, ref bool melee, ref bool jump, ref bool facingUp, ref bool facingDown)
    {
        if (ai.TargetUnit != null)
        {
            // While on a ladder the enemy only leaves the ladder and presses nothing this call, so
            // the charge resumes once it is off.
            if (ai.Unit.Movement.IsClimbingLadder())
            {
                ai.Unit.Movement.ExitState();
                return;
            }
            if (direction.x < -.1f)
                left = true;
            else if (direction.x > .1f)
                right = true;

            if (direction.y > .3f)
                jump = true;
        }
    }

    public override void Start(EnemyAI ai)
    {
    }

    public override void Exit(EnemyAI ai)
    {
    }

    public override void Update(EnemyAI ai)
    {
        if (ai.TargetUnit == null || ai.TargetUnit.Movement.Torso == null)
        {
            ai.TransitionToIdleState();
            return;
        }

        var dif = ai.TargetUnit.Position - ai.Unit.Position;
        // Example: dif (4, 2) on the same floor passes this check and gives direction.x = 1, a
        // right press.
        if (Mathf.Abs(dif.y) < 3f && ai.TargetUnit.Floor == ai.Unit.Floor)
        {
            direction.y = 0;
            // The 0.5 dead zone stops the enemy when it is roughly level with the target instead
            // of flipping left and right.
            if (dif.x < -.5f)
                direction.x = -1;
            else if (dif.x > .5f)
                direction.x = 1;
            else
                direction.x = 0;

            // Range is measured horizontally only, because y is zeroed before the length is taken.
            if (dif.WithY(0).magnitude < ai._enemyAttackRange)
            {
                ai.TransitionToState(new EnemyAttackState());
                return;
            }
        }
        else
        {
            //the player is up so need to find a way to them or away from them
            direction = Vector3.zero;
            // A drop is looked for only when the target is below, the torso is upright (up.y >
            // 0.4) and no platform lies within 2.5 units below a point 5 units ahead in the facing
            // direction.
            if (dif.y < 0 && ai.Unit.Movement.Torso.transform.up.y > 0.4f  && !Physics.Raycast(new Ray(ai.Unit.Position.WithX(ai.Unit.Position.x + ai.Unit.Movement.FacingDirection*5), Vector3.down),2.5f,1<<EnvironmentManager.platformLayer))
            {
                //the player is below and the ai is standing up. need to find a way down
                if (dif.x < -.5f)
                    direction.x = -1f;
                else if (dif.x > .5f)
                     direction.x = 1f;

                // The second probe is 0.7 units ahead and also hits ground; if it finds nothing,
                // direction.y = 1 makes GetInput press jump at the edge.
                if (  !Physics.Raycast(new Ray(ai.Unit.Position.WithX( ai.Unit.Position.x+ai.Unit.Movement.FacingDirection*.7f), Vector3.down),2.5f,(1 << EnvironmentManager.platformLayer | 1 << EnvironmentManager.groundLayer)))
                {
                    //if theres no ground below
                        direction.y = 1;
                        return;
                }
            }
            else
            {
                // For example, target to the left while facing +x gives -1, turning the enemy
                // toward it; if it already faces the target, direction stays zero and nothing is
                // pressed.
                if (dif.x < -.5f && ai.Unit.Movement.FacingDirection > 0)
                    direction.x = -1f;
                else if (dif.x > .5f && ai.Unit.Movement.FacingDirection < 0)
                    direction.x = 1f;
            }
        }
    }
}
