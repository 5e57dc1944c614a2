/*
 * Working behaviour: the enemy taps left and right in turn at random intervals. About once a
 * second it checks whether a target, or for hero-faction units the hero, is within 8 units on the
 * same floor. When one is, it presses primary for one frame if busy working. After a short delay
 * it then switches to the aggressive state, or to idle for hero-faction units, and searches for a
 * target. Update sets the timers, and GetInput turns them into button presses.
 */
using UnityEngine;

public class EnemyWorkingState : EnemyAIState
{
    private bool _primaryOneFrame;
    private float _transitionDelay;
    private float _leftPressTime;
    private float _rightPressTime;
    private float _workingCounter;
    private int _workCount;

    private float timer;

    public override void Exit(EnemyAI ai)
    {
    }

    public override void GetInput(EnemyAI ai, ref bool up, ref bool down, ref bool left, ref bool right, ref bool primary, ref bool melee, ref bool jump, ref bool facingUp, ref bool facingDown)
    {
        if(_primaryOneFrame)
        {
            _primaryOneFrame = false;
            primary = true;
        }
        if(_leftPressTime > 0f)
        {
            _leftPressTime -= Time.deltaTime;
            left = true;
        }

        if(_rightPressTime > 0f)
        {
            _rightPressTime -= Time.deltaTime;
            right = true;
        }
    }

    public override void Start(EnemyAI ai)
    {
        timer = 0f;
    }

    public override void Update(EnemyAI ai)
    {
        _workingCounter += Time.deltaTime;
        if(_workingCounter > 1f && _transitionDelay <= 0f)
        {
            // Next tap comes 0.1 to 0.7 seconds later, divided by WorkSpeedM, with the squared
            // random biasing toward short gaps.
            _workingCounter -= (0.1f + Random.value * Random.value * 0.6f) / ai.WorkSpeedM;
            _workCount++;
            if(_workCount % 2 == 0)
            {
                _leftPressTime = 0.06f + Random.value * 0.25f;
            }
            else
            {
                _rightPressTime = 0.06f + Random.value * 0.25f;
            }

            if(!ai.Unit.Movement.IsBusyWorking())
            {
                // If not actually working, it waits an extra 4 to 5 seconds (scaled) and shortens
                // the taps to a quarter.
                _workingCounter -= (4f + Random.value) / ai.WorkSpeedM;
                _rightPressTime *= 0.25f;
                _leftPressTime *= 0.25f;
            }
        }
        timer += Time.deltaTime;

        if(_transitionDelay > 0f)
        {
            _transitionDelay -= Time.deltaTime;
            if(_transitionDelay <= 0f)
            {
                if(ai.Unit.Faction != FactionType.Hero)
                {
                    ai.TransitionToAgressiveState();
                }
                else
                {
                    ai.TransitionToIdleState();
                }
                ai.LookForEnemy();
            }
        }

        if(timer >= 1f && ai.WillGetUpFromWorking)
        {
            if((ai.TargetUnit != null && ai.TargetUnit.Floor == ai.Unit.Floor 
                && Vector3.Distance(ai.TargetUnit.Position, ai.Unit.Position) < 8f)
                || (ai.Unit.Faction == FactionType.Hero && SingletonBehaviour<UnitManager>.Instance.GetHero().Floor == ai.Unit.Floor 
                    && Vector3.Distance(SingletonBehaviour<UnitManager>.Instance.GetHeroCenter(), ai.Unit.Position) < 8f))
            {
                if(ai.Unit.Movement.IsBusyWorking())
                {
                    _primaryOneFrame = true;
                    // Busy units get a 0.4 second delay after the one-frame primary press, others
                    // 0.1 seconds.
                    _transitionDelay = 0.4f;
                }
                else
                {
                    _transitionDelay = 0.1f;
                }
                // Pushes the next check about 2 seconds away, so it does not fire again during the
                // delay.
                timer -= 2f;
            }
            else
            {
                // No one near: next check in 0.1 to 1.1 seconds.
                timer -= 0.1f + Random.value;
            }
        }
    }
}
