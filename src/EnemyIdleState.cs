/*
 * Gives no input; once 0.6 seconds pass it checks for a target and goes aggressive as soon as one
 * exists.
 */
using UnityEngine;

public class EnemyIdleState : EnemyAIState
{
    float timer;
    public override void Exit(EnemyAI ai)
    {
    }

    public override void GetInput(EnemyAI ai, ref bool up, ref bool down, ref bool left, ref bool right, ref bool primary, ref bool melee, ref bool jump, ref bool facingUp, ref bool facingDown)
    {
    }

    public override void Start(EnemyAI ai)
    {
        timer = 0;
    }

    public override void Update(EnemyAI ai)
    {
        timer += Time.deltaTime;
        if (timer >= .6f)
        {
            if (ai.TargetUnit != null)
                ai.TransitionToAgressiveState();
            else
                timer -= .1f + Random.value;
        }
    }
}
