/*
 * Chases the target along a path. Start schedules the AI's UpdatePath every 0.5 s and Exit cancels
 * it. Update walks currentWayPoint through path.vectorPath and stores the normalized direction to
 * the current waypoint, which GetInput turns into directional presses. When the waypoints run out
 * or the target is in attack range, it switches to EnemyAttackState.
 */
using UnityEngine;

public class EnemySearcherAIState : EnemyAIState
{
    bool hasReachedPlayer;
    Vector3 direction;

    public override void GetInput(EnemyAI ai, ref bool up, ref bool down, ref bool left, ref bool right, ref bool primary, ref bool melee, ref bool jump, ref bool facingUp, ref bool facingDown)
    {
        if (ai.TargetUnit != null)
        {
            if (ai.Unit.Movement.IsClimbingLadder())
            {
                // On a ladder, left or right is pressed only when up is not, so down can combine
                // with sideways input but up cannot.
                if (direction.y < -.2f)
                    down = true;
                if (direction.y > .4f)
                    up = true;
                else if (direction.x < -.4f)
                    left = true;
                else if (direction.x > .4f)
                    right = true;
            }
            else
            {
                // Off the ladder, horizontal input has a dead zone of 0.1 and vertical input one
                // of 0.5.
                if (direction.x < -.1f)
                    left = true;
                else if (direction.x > .1f)
                    right = true;

                if (direction.y < -.5f)
                    down = true;

                if (direction.y > .5f)
                    up = true;
            }
        }
    }

    public override void Start(EnemyAI ai)
    {
        ai.InvokeRepeating("UpdatePath", 0f, 0.5f);
    }

    public override void Exit(EnemyAI ai)
    {
        ai.CancelInvoke("UpdatePath");
    }

    public override void Update(EnemyAI ai)
    {
        if (ai.path == null || ai.currentWayPoint < 0)
            return;

        if (ai.currentWayPoint >= ai.path.vectorPath.Count || ai.IsTargetInAttackRange())
        {
            hasReachedPlayer = true;
            ai.TransitionToState(new EnemyAttackState());
            // The reset to 0 must happen before the indexing below; otherwise an index equal to
            // Count would be out of range.
            ai.currentWayPoint = 0;
        }
        else
            hasReachedPlayer = false;

        // Measures the offset in the z = 0 plane from a point 0.3 below the unit's position.
        Vector3 dir = ai.path.vectorPath[ai.currentWayPoint].WithZ(0) - (ai.Unit.Position.WithZ(0) - Vector3.up * .3f);
        direction = dir.normalized;
        float mag = dir.magnitude;

        if (ai.Unit.Movement.IsClimbingLadder())
        {
            if (!(Mathf.Abs(direction.x) > 0.5f))
                direction.x = 0;

            if (direction.y < 0)
            {
                direction = Vector3.down;
                if (mag < ai.nextWayPointDistance)
                {
                    ai.currentWayPoint++;
                }
            }
            else
            {
                direction = Vector3.up;
                if (mag < ai.nextWayPointDistance)
                {
                    ai.currentWayPoint++;
                }
            }
        }
        else
        {
            // On the ground a waypoint counts as reached when it is within nextWayPointDistance
            // horizontally and 2.5 vertically. For example, an offset of (0.2, 2.0) with a
            // distance of 0.5 advances even though the full distance is about 2.
            if (Mathf.Abs(dir.x) < ai.nextWayPointDistance && Mathf.Abs(dir.y) < 2.5f)
            {
                ai.currentWayPoint++;
                return;
            }
            if (mag < ai.nextWayPointDistance)
            {
                ai.currentWayPoint++;
            }
        }
    }
}
