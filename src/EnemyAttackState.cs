/*
 * Turns the enemy toward its target and then presses primary once. Once _enemyAttackDelay seconds
 * pass, Update returns the AI to the aggressive state whether or not the punch happened.
 */
using UnityEngine;

public class EnemyAttackState : EnemyAIState
{
    bool hasPunched;
    float timer;
    public override void GetInput(EnemyAI ai, ref bool up, ref bool down, ref bool left, ref bool right, ref bool primary, ref bool melee, ref bool jump, ref bool facingUp, ref bool facingDown)
    {
        if (!hasPunched)
        {
            // If the target's side differs from the facing direction, this frame only presses
            // toward the target, and primary waits for a later frame. Mathf.Sign returns 1 for
            // zero, so a target at the same x counts as being on the right.
            if (Mathf.Sign(ai.TargetUnit.Position.x - ai.Unit.Position.x) != ai.Unit.Movement.FacingDirection)
            {
                if ((ai.TargetUnit.Position.x - ai.Unit.Position.x) > 0)
                    right = true;
                else
                    left = true;
                return;
            }
            else
            {
                primary = true;
                hasPunched = true;
            }
        }
    }

    public override void Start(EnemyAI ai)
    {
        hasPunched = false;
        timer = 0;
        // Stops the repeating UpdatePath calls that the searcher state starts, so path updates
        // stop while attacking.
        ai.CancelInvoke("UpdatePath");
    }

    public override void Exit(EnemyAI ai)
    {
    }

    public override void Update(EnemyAI ai)
    {
        timer += Time.deltaTime;
        if (timer > ai._enemyAttackDelay)
            ai.TransitionToAgressiveState();
    }
}
