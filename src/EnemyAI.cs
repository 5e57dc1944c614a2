/*
 * Drives an enemy as a swappable state machine that produces input flags. RunUpdate, called from
 * outside rather than by Unity's Update, advances the current state, re-targets the nearest enemy
 * unit every 0.4 seconds through _thinkCounter, and drops back to idle when no target remains.
 * GetInput is polled for button states and forwards to the state unless input is paused or the
 * unit is set to hold left. States call back into helpers here for pathing through the Seeker,
 * range checks, attack selection and transitions, while Update only runs the pause and panic
 * timers.
 */
using Pathfinding;
using UnityEngine;

public class EnemyAI : MonoBehaviour
{
    public float _enemyPathRange = 1f;
    public float _enemyAttackRange = 1f;
    public float _enemyAttackDelay = 1f;

    [SerializeField]
    private float _attackSightRangedY = 0.66f;
    [SerializeField]
    private bool _canUseLadders = true;
    [SerializeField]
    private bool _getUpFromWorking = true;
    [SerializeField]
    private float _workSpeedM = 1f;
    [SerializeField]
    private bool _getUpFacingCorrectDirection = true;
    [HideInInspector]
    public float nextWayPointDistance = 1f;
    private Unit _targetUnit;
    private Unit _unit;
    private EnemyAIState _currentState;
    [HideInInspector]
    public Path path;
    [HideInInspector]
    public int currentWayPoint = 0;
    [HideInInspector]
    public Seeker seeker;
    private int _attackCloseCount;
    private int _attackRangedCount;
    private float _thinkCounter;
    private float _pauseTime;
    [SerializeField]
    private bool _startOffWorkingAtComputer;
    [SerializeField]
    private bool _justHoldLeft;
    [SerializeField]
    private CharacterMovementState[] _overrideRangedAttackStates;
    [SerializeField]
    private CharacterMovementState[] _overrideCloseAttackStates;
    [SerializeField]
    private bool _canOnlySeeOnSameFloor;
    [SerializeField]
    private EffectSoundBank _hurtSound;
    [SerializeField]
    private EffectSoundBank _deathSound;
    [SerializeField]
    private EffectSoundBank _deathScream;
    private float _panicDelay;
    [SerializeField]
    private EffectSoundBank _panicSound;
    private bool _tryStopWorking;

    public Unit TargetUnit 
    {
        get
        {
            return _targetUnit;
        }
    }

    public Unit Unit
    {
        get
        {
            return _unit;
        }
    }

    public bool CanClimbLadders
    {
        get
        {
            return _canUseLadders;
        }
    }

    public bool WillGetUpFromWorking
    {
        get
        {
            return _getUpFromWorking;
        }
    }

    public float WorkSpeedM
    {
        get
        {
            return _workSpeedM;
        }
    }

    protected virtual void Start()
    {
        // Unit must be cached before LookForEnemy, which passes it to the UnitManager search.
        _unit = GetComponent<Unit>();
        LookForEnemy();
        
        // Random start staggers target searches across enemies.
        _thinkCounter = Random.value * 0.4f;
        seeker = GetComponent<Seeker>();
        
        if(!_startOffWorkingAtComputer)
        {
            TransitionToState(new EnemyIdleState());
        }
        else
        {
            TransitionToState(new EnemyWorkingState());
        }
    }

    public void RunUpdate()
    {
        if (_currentState != null)
        {
            _currentState.Update(this);
        }

        _thinkCounter += Time.deltaTime;
        if (_thinkCounter >= 0.4f)
        {
            _thinkCounter -= 0.4f;
            LookForEnemy();
        }
        // Runs every call, so losing the target in any state except idle or working falls back to
        // idle.
        TransitionToIdleState();
    }

    private void Update()
    {
       if(_pauseTime > 0f)
        {
            _pauseTime -= Time.deltaTime;
        }

        if(_panicDelay > 0f)
        {
            _panicDelay -= Time.deltaTime;
            // Panic sound plays once the delay ends, and only if the unit is still alive then.
            if(_panicDelay <= 0f && _unit.Health.IsAlive)
            {
                _panicSound.Play(_unit.Position);
            }
        }
    }
    public void TransitionToIdleState()
    {
        if(_targetUnit == null && !(_currentState is EnemyIdleState) && !(_currentState is EnemyWorkingState))
        {
            TransitionToState(new EnemyIdleState());
        }
    }

    public void LookForEnemy()
    {
        if(!_canOnlySeeOnSameFloor)
        {
            _targetUnit = SingletonBehaviour<UnitManager>.Instance.FindNearestEnemyUnit(_unit, 10000f);
        }
        else
        {
            _targetUnit = SingletonBehaviour<UnitManager>.Instance.FindNearestEnemyUnit(_unit, 0, _unit.Floor);
        }
    }

    public void TransitionToState(EnemyAIState newState)
    {
        if(_currentState != null)
        {
            _currentState.Exit(this);
        }
        _currentState = newState;
        // Old state exits before the new one starts; newState must not be null.
        _currentState.Start(this);
    }

    public void UpdatePath()
    {
        // A new path is requested only after the Seeker reports the previous one done, so requests
        // are not stacked.
        if(seeker.IsDone())
        {
            if(TargetUnit == null)
            {
                LookForEnemy();
            }

            if (TargetUnit != null)
            {
                seeker.StartPath(Unit.Position, TargetUnit.Position, OnPathComplete);
            }
        }

    }
    public void OnPathComplete(Path p)
    {
        if(!p.error)
        {
            path = p;
            if(p.vectorPath.Count > 1)
            {
                // Skips the first waypoint, at the path's start, when a later one exists; a failed
                // path leaves the previous path in place.
                currentWayPoint = 1;
            }
            else
            {
                currentWayPoint = 0;
            }
        }
    }
    public virtual void GetInput(ref bool up, ref bool down, ref bool left, ref bool right, ref bool primary, ref bool melee, ref bool jump, ref bool facingUp, ref bool facingDown)
    {
        // All flags are cleared first, so each caller sees only what this call sets.
        right = left = up = down = primary = melee = facingDown = facingUp = jump = false;
        if (_tryStopWorking)
        {
            // While the unit is still busy working, primary and melee are pressed on every poll;
            // the request clears once it is no longer working.
            if (_unit.Movement.IsBusyWorking())
            {
                primary = true;
                melee = true;
            }
            else
            {
                _tryStopWorking = false;
            }
        }
        if (_justHoldLeft)
        {
            left = true;
            // Holding left returns early, bypassing the state and the pause.
            return;
        }

        if (_currentState != null && _pauseTime <= 0f)
        {
            _currentState.GetInput(this, ref up, ref down, ref left, ref right, ref primary, ref melee, ref jump, ref facingUp, ref facingDown);
        }
    }

    public float GetTargetDistance()
    {
        // Requires a target; callers must check TargetUnit first.
        return (_targetUnit.Position - _unit.Position).magnitude;
    }

    public bool IsTargetInAttackRange()
    {
        Vector3 differenceVector = _targetUnit.Position - _unit.Position;
        
        float magnitude = differenceVector.magnitude;
        // In range only if the straight-line distance is below the attack range and the vertical
        // gap is under the sight limit.
        return magnitude < _enemyAttackRange && Mathf.Abs(differenceVector.y) < _attackSightRangedY;
    }

    public CharacterMovementState GetOverriddenAttackState()
    {
        // Beyond 2 units the ranged list is used, otherwise the close list; each cycles in order
        // and returns null when its list is empty.
        if(GetTargetDistance() > 2)
        {
            if(_overrideRangedAttackStates.Length > 0)
            {
                // Count rises before indexing, so from a fresh count of 0 the first pick is index
                // 1; ChangeOverridenAttacks resets the ranged count to -1 so its first pick is
                // index 0.
                _attackRangedCount++;
                return _overrideRangedAttackStates[_attackRangedCount % _overrideRangedAttackStates.Length];
            }
            else
            {
                return null;
            }
        }
        else if(_overrideCloseAttackStates.Length > 0)
        {
            _attackCloseCount++;
            return _overrideCloseAttackStates[_attackCloseCount % _overrideCloseAttackStates.Length];
        }
        else
        {
            return null;
        }
    }

    public void TransitionToAgressiveState()
    {
        if(_canUseLadders)
        {
            TransitionToState(new EnemySearcherAIState());
        }
        else
        {
            TransitionToState(new EnemyChargerAIState());
        }
    }

    public void TransitionToFleeingState()
    {
        TransitionToState(new EnemyFleeingAIState());
    }


    public void AssignNewEnemyTarget(Unit newTarget, float duration)
    {
        _targetUnit = newTarget;
        // Holds the target for duration seconds before the next search: e.g. duration 3 sets the
        // counter to -2.6, which reaches the 0.4 threshold after 3 seconds.
        _thinkCounter = -duration + 0.4f;
    }


    public void ClearEnemyTarget()
    {
        _targetUnit = null;
        // Just under the threshold, so the next RunUpdate searches for a new target almost at
        // once.
        _thinkCounter = 0.4f - 0.002f;
    }

    public void PauseInput(float duration)
    {
        _pauseTime = duration;
        _thinkCounter = -duration + 0.4f;
    }

    public void ForgetEnemy()
    {
        _targetUnit = null;
        // From now on only units on the same floor are sought.
        _canOnlySeeOnSameFloor = true;
        TransitionToIdleState();
    }

    public void SetAblilityToClimblLadders(bool ability)
    {
        _canUseLadders = ability;
    }

    public void Die()
    {
        DeathSound();
    }
    public void DeathSound()
    {
        _deathSound.Play(_unit.Position);
    }

    public void DeathScream()
    {
        _deathScream.Play(_unit.Position);
    }

    public void Hurt()
    {
        _hurtSound.Play(_unit.Position);
    }

    public void Panic()
    {
        // Delay between 0.1 and 0.6 seconds before the panic sound.
        _panicDelay = 0.1f + Random.value * 0.5f;
    }

    public void CheckFacingDirection()
    {
        if(TargetUnit != null)
        {
            // Mathf.Sign returns 1 for zero, so a target at the same x makes the unit face
            // positive x.
            _unit.Movement.ForceFacingDirection((int)Mathf.Sign(TargetUnit.Position.x - _unit.Position.x));
        }
    }
    public void ChangeOverridenAttacks(CharacterMovementState[] closeRangeAttacks, CharacterMovementState[] longRangeAttacks)
    {
        _attackRangedCount = -1;
        _overrideCloseAttackStates = closeRangeAttacks;
        _overrideRangedAttackStates = longRangeAttacks;
    }

    public void TryStopWorking()
    {
        _tryStopWorking = true;
    }
}
