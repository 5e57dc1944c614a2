/*
 * A movement state that moves the torso from rung to rung on a Ladder. EnterState turns off height
 * keeping. SetLadder picks the starting rung and stops collisions between the character's and the
 * ladder's colliders. RunState steers the torso toward the current rung and steps the index once
 * it arrives. ExitState restores height keeping only if the character is alive, and turns those
 * collisions back on.
 */
using UnityEngine;

public class ClimbLadderMovementState : CharacterMovementState
{
    public float climbSpeed = 3f;

    private Ladder _ladder;

    private int _rungIndex;

    private Collider[] _characterColliders;

    private Collider[] _ladderColliders;

    public override void EnterState(CharacterMovement character, CharacterInput input, CharacterPhysics physics)
    {
        base.EnterState(character, input, physics);
        physics.SetMaintainHeightComponents(false);
    }

    public override void SetLadder(CharacterMovement character, Ladder ladder)
    {
        _ladder = ladder;
        // Passes -1 when down is held and 1 otherwise.
        _rungIndex = ladder.GetRungIndex(character.Torso.worldCenterOfMass, character.Input.HoldingDown() ? -1 : 1);
        _characterColliders = character.GetComponentsInChildren<Collider>();
        _ladderColliders = ladder.GetComponentsInChildren<Collider>();
        IgnoreColliderGroups.IgnoreColliders(_characterColliders, _ladderColliders, true);
    }

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        base.RunState(character, input, physics, time);
        // Jumping, or losing the ladder, ends the climb.
        if (_ladder == null || input.PressJumpFixedUpdate())
        {
            character.ExitState();
            return;
        }
        // The index moves only once the torso is within 0.1 of the rung's height, so climbing goes
        // one rung at a time. At either end rung, with no input that moves away, the state exits;
        // for example, holding up at MaxRungs exits.
        if (Mathf.Abs(_ladder.GetRung(_rungIndex).position.y - character.Torso.worldCenterOfMass.y) < 0.1f)
        {
            if (input.HoldingUp() && _rungIndex < _ladder.MaxRungs)
            {
                _rungIndex++;
            }
            else if (input.HoldingDown() && _rungIndex > 0)
            {
                _rungIndex--;
            }
            else if (_rungIndex >= _ladder.MaxRungs || _rungIndex <= 0)
            {
                character.ExitState();
                return;
            }
        }
        Vector3 difference = _ladder.GetRung(_rungIndex).position - character.Torso.worldCenterOfMass;
        // Horizontal speed is ten times the distance. Vertical speed is capped by climbSpeed, so a
        // gap of 0.5 gives 5, clamped to 3. Depth speed is zeroed.
        character.Torso.velocity = new Vector3(difference.x * 10f, Mathf.Clamp(difference.y * 10f, -climbSpeed, climbSpeed), 0f);
    }

    public override void ExitState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        base.ExitState(character, input, physics, time);
        physics.SetMaintainHeightComponents(character.Health.IsAlive);
        // Null if SetLadder never ran, in which case there are no collisions to restore.
        if (_ladderColliders != null)
        {
            IgnoreColliderGroups.IgnoreColliders(_characterColliders, _ladderColliders, false);
        }
    }

    /// <summary>
    /// Only climbSpeed is copied here beyond what the base copies.
    /// </summary>
    public override void CopyValues(CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);
        climbSpeed = (copyPrefab as ClimbLadderMovementState).climbSpeed;
    }
}
