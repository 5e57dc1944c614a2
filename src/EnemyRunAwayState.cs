/*
 * Moves an enemy along a path held on EnemyAI for three seconds, then switches to idle. Start
 * schedules the AI's UpdatePath to run every 0.5 s and Exit cancels it, so every entry needs a
 * matching exit. Update aims direction at the current waypoint and advances the index when close
 * enough, and GetInput maps direction to presses, with separate rules on ladders.
 */
using UnityEngine;

public class EnemyRunAwayState : EnemyAIState
{
    bool hasReachedPlayer;
    Vector3 direction;
    float timer;

    public override void GetInput(EnemyAI ai, ref bool up, ref bool down, ref bool left, ref bool right, ref bool primary, ref bool melee, ref bool jump, ref bool facingUp, ref bool facingDown)
    {
        if (ai.TargetUnit != null)
        {
            if (ai.Unit.Movement.IsClimbingLadder())
            {
                // On a ladder, down is pressed unless direction.y is at or below -0.1, and up
                // whenever direction.y is under 0.4. Left or right is considered only when up is
                // not pressed.
                if (direction.y > -.1f)
                    down = true;
                if (direction.y < .4f)
                    up = true;
                else if (direction.x < -.4f)
                    left = true;
                else if (direction.x > .1f)
                    right = true;
            }
            else
            {
                if (direction.x > -.1f)
                    left = true;
                else if (direction.x < .1f)
                    right = true;

                if (direction.y > -.2f)
                    down = true;

                if (direction.y < .2f)
                    up = true;
            }
        }
    }

    public override void Start(EnemyAI ai)
    {
        // UpdatePath runs by name on the EnemyAI component, first at once and then every 0.5
        // seconds.
        ai.InvokeRepeating("UpdatePath", 0f, 0.5f);
        timer = 0;

    }

    public override void Exit(EnemyAI ai)
    {
        ai.CancelInvoke("UpdatePath");
    }

    public override void Update(EnemyAI ai)
    {
        timer += Time.deltaTime;
        // The timer still counts while there is no path, but the idle check below is skipped until
        // one exists.
        if (ai.path == null || ai.currentWayPoint < 0)
            return;

        if (ai.currentWayPoint >= ai.path.vectorPath.Count)
            hasReachedPlayer = true;
        else
            hasReachedPlayer = false;

        // The index is clamped to the last waypoint once past the end. Subtracting 0.3 up from the
        // unit adds an upward bias: waypoint (2, 0) with the unit at (0, 0) gives dir (2, 0.3).
        Vector3 dir = ai.path.vectorPath[Mathf.Min(ai.currentWayPoint, ai.path.vectorPath.Count - 1)].WithZ(0) - (ai.Unit.Position.WithZ(0) - Vector3.up * .3f);
        direction = dir.normalized;

        if (dir.magnitude < ai.nextWayPointDistance)
        {
            ai.currentWayPoint++;
        }

        // Three seconds after Start the state ends.
        if (timer >= 3f)
            ai.TransitionToState(new EnemyIdleState());
    }
}
