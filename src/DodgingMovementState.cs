/*
 * Drives a timed dodge roll. On entry the character gets dodging layers with no end time and
 * invulnerability for forceDodgeTime plus 0.05 s, and for Hero faction units the time scale is
 * snapped to 0.66. Each RunState call spins the torso and head and eases horizontal speed toward
 * rollSpeed. Shortly before forceDodgeTime it shoves enemies ahead once, then at forceDodgeTime it
 * damps motion, shoves again at close range and exits. ExitState restores the layers and, for
 * heroes, a time scale of 1.
 */
using System.Collections.Generic;

using UnityEngine;

public class DodgingMovementState : CharacterMovementState
{
    public float forceDodgeTime = 1f;

    public float spinForce = 22f;

    public float rollSpeed = 6f;

    /// <summary>
    /// Set once the early shove has fired, so that shove happens at most once while this flag stays
    /// true.
    /// </summary>
    private bool _hasShovedEnemies;

    public override void EnterState(CharacterMovement character, CharacterInput input, CharacterPhysics physics)
    {
        base.EnterState(character, input, physics);
        character.GetComponent<AssignCharacterLayers>().StartDodging(float.PositiveInfinity);
        character.Health.SetInvulnerable(forceDodgeTime + 0.05f);

        if (character.Unit.Faction == FactionType.Hero)
        {
            SingletonBehaviour<TimeManager>.Instance.TrySnapTimeScaleTo(0.66f);
        }
    }

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        // Facing is only recomputed when the held direction opposes the current facing, so a roll
        // can be reversed mid-dodge.
        if ((input.HoldingLeft() && character.FacingDirection > 0) || 
            (input.HoldingRight() && character.FacingDirection < 0))
        {
            character.CalculateFacingDirection();
        }

        // With forceDodgeTime 1 this fires on the first frame past 0.89 s, aiming 0.8 units ahead
        // of the torso with radius 0.6.
        if (!_hasShovedEnemies && time > forceDodgeTime - 0.11f)
        {
            _hasShovedEnemies = true;
            Vector3 worldDodgePoint = character.Torso.worldCenterOfMass + Vector3.right * 0.8f * character.FacingDirection;
            KnockAwayEnemies(character, worldDodgePoint, 0.6f);
        }

        // Torque is scaled by deltaTime and applied as an impulse around the local X axis, so the
        // spin rate stays about the same at any frame rate.
        character.Torso.AddRelativeTorque(new Vector3(spinForce * Time.deltaTime, 0, 0), ForceMode.Impulse);
        character.Head.AddRelativeTorque(new Vector3(spinForce * Time.deltaTime, 0, 0), ForceMode.Impulse);

        if (time > forceDodgeTime)
        {
            // On finishing, X velocity and spin both drop to 20%, and a smaller shove 0.2 units
            // ahead with radius 0.25 follows.
            character.Torso.velocity = character.Torso.velocity.WithX(character.Torso.velocity.x * 0.2f);
            character.Torso.angularVelocity *= 0.2f;

            Vector3 worldDodgePoint = character.Torso.worldCenterOfMass + Vector3.right * 0.2f * character.FacingDirection;
            KnockAwayEnemies(character, worldDodgePoint, 0.25f);

            character.ExitState();
        }
        else if (Physics.CheckSphere(character.Torso.worldCenterOfMass, 0.4f, 16384)
                 && character.IsInAir(1))
        {
            // The dodge also ends early when a radius-0.4 sphere at the torso overlaps the layer
            // mask and IsInAir(1) is true.
            character.Torso.velocity = character.Torso.velocity.WithX(character.Torso.velocity.x * 0.2f);
            character.Torso.angularVelocity *= 0.2f;

            character.ExitState();
        }
        else
        {
            // Mathf.Lerp clamps its factor to 1, so at 60 fps (42 × 0.0167 ≈ 0.7) each frame
            // closes 70% of the gap, and below 42 fps speed snaps straight to rollSpeed.
            character.Torso.velocity = character.Torso.velocity.WithX(Mathf.Lerp(character.Torso.velocity.x, rollSpeed * character.FacingDirection, 42 * Time.deltaTime));
        }
    }

    private static void KnockAwayEnemies(CharacterMovement character, Vector3 worldDodgePoint, float range)
    {
        // A unit with several colliders appears several times here, so hits are deduplicated by
        // their parent Health.
        Collider[] enemyColliders = Physics.OverlapSphere(worldDodgePoint, range, 1024);

        var enemyHits = new List<Health>();

        foreach (Collider enemyCollider in enemyColliders)
        {
            Health enemyHit = enemyCollider.GetComponentInParent<Health>();

            if (!enemyHits.Contains(enemyHit))
            {
                enemyHits.Add(enemyHit);
                float hitEnemyDelta = enemyHit.Unit.Movement.Torso.worldCenterOfMass.x - worldDodgePoint.x;
                // Pushes away from the point: an enemy 0.3 units to the right gets (1.8, 2.5, 0),
                // and 0.3 to the left gets (−1.8, 2.5, 0).
                Vector3 projection = new Vector3(hitEnemyDelta + 1.5f * Mathf.Sign(hitEnemyDelta), 2.5f, 0);
                // Zero damage of type Force, carrying the projection vector, followed by a 3-unit
                // stun.
                enemyHit.TakeDamage(new Damage(character.Unit, 0, DamageType.Force, null, worldDodgePoint, projection, null, 0));
                enemyHit.Unit.Movement.SetStunTime(3);
            }
        }
    }

    public override void ExitState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        character.GetComponent<AssignCharacterLayers>().StopDodging();

        if (character.Unit.Faction == FactionType.Hero)
        {
            SingletonBehaviour<TimeManager>.Instance.TrySnapTimeScaleTo(1.0f);
        }

        base.ExitState(character, input, physics, time);
    }

    public override void CopyValues(CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);
        // The prefab must be a DodgingMovementState, otherwise the cast throws.
        forceDodgeTime = ((DodgingMovementState) copyPrefab).forceDodgeTime;
        rollSpeed = ((DodgingMovementState) copyPrefab).rollSpeed;
        spinForce = ((DodgingMovementState) copyPrefab).spinForce;
    }

    public override bool IsDodging() => true;
}
