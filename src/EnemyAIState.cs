/*
 * Base for enemy AI states, which EnemyAI calls through Start, Update, Exit and per-frame input
 * filling.
 */
using UnityEngine;

public abstract class EnemyAIState
{
    public abstract void Start(EnemyAI ai);
    public abstract void Update(EnemyAI ai);
    public abstract void Exit(EnemyAI ai);
    public abstract void GetInput(EnemyAI ai, ref bool up, ref bool down, ref bool left, ref bool right, ref bool primary, ref bool melee, ref bool jump, ref bool facingUp, ref bool facingDown);
}
