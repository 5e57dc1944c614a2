using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// État de téléportation : le personnage est téléporté vers l'avant à un instant donné
/// de l'état, en repoussant les ennemis proches.
/// </summary>
public class TeleportMovementState : CharacterMovementState
{
    /// <summary>
    /// La durée de l'état
    /// </summary>
    public float teleportTime = 0.25f;
    /// <summary>
    /// La distance de téléportation
    /// </summary>
    public float teleportDistance = 3.0f;
    /// <summary>
    /// Prefab qui reste derrière quand on utilise l'état
    /// </summary>
    public GameObject spawnObjectBehind;
    /// <summary>
    /// Ralentissement avant la téléportation
    /// </summary>
    public float slowAmount;
    /// <summary>
    /// Bruit de téléportation
    /// </summary>
    public EffectSoundBank teleportSound;

    /// <summary>
    /// Si on a repoussé les ennemis
    /// </summary>
    private bool _hasShovedEnemies;

    /// <summary>
    /// Si on a téléporté
    /// </summary>
    private bool _hasTeleported;

    private Vector3 teleportPoint;

    /// <summary>
    /// Entrée dans l'état : invulnérabilité courte, esquive, flash, puis calcul du point
    /// d'arrivée en le raccourcissant tant qu'il touche un obstacle.
    /// </summary>
    /// <param name="character">Personnage déclenchant le movement state</param>
    /// <param name="input">Input du personnage</param>
    /// <param name="physics">Physique du personnage</param>
    public override void EnterState(CharacterMovement character, CharacterInput input, CharacterPhysics physics)
    {
        base.EnterState(character, input, physics);

        //dodging character layer
        character.GetComponent<AssignCharacterLayers>().StartDodging(float.PositiveInfinity);

        //short invicibility
        character.Health.SetInvulnerable(teleportTime + 0.06f);

        //faint flash
        character.CharacterColors.GrowBrighter();

        //where we should get
        float ground = character.Floor * 4f + 1.2f;
        // Arrival height is the floor index times 4 plus 1.2, so Floor 2 gives y = 9.2. The point
        // is teleportDistance ahead in the facing direction.
        teleportPoint = character.Torso.worldCenterOfMass.WithY(ground) + Vector3.right * teleportDistance * character.FacingDirection;

        //no blocks, otherwise shorten it
        if (Physics.CheckSphere(teleportPoint, 0.5f, LayerMasks.Ground | LayerMasks.Default))
        {
            teleportPoint += Vector3.right * 0.33f * character.FacingDirection;
            if (Physics.CheckSphere(teleportPoint, 0.5f, LayerMasks.Ground | LayerMasks.Default))
            {
                teleportPoint += Vector3.right * 0.33f * character.FacingDirection;
                if (Physics.CheckSphere(teleportPoint, 0.5f, LayerMasks.Ground | LayerMasks.Default))
                {
                    teleportPoint += Vector3.right * 0.33f * character.FacingDirection;
                    if (Physics.CheckSphere(teleportPoint, 0.5f, LayerMasks.Ground | LayerMasks.Default))
                    {
                        // From here on, fixed fractions of teleportDistance are tried. With 3.0
                        // they are 2.46, 1.98, 1.5 and 0.99, and then zero.
                        teleportPoint = character.Torso.worldCenterOfMass.WithY(ground) + Vector3.right * teleportDistance * 0.82f * character.FacingDirection;
                        if (Physics.CheckSphere(teleportPoint, 0.5f, LayerMasks.Ground | LayerMasks.Default))
                        {
                            teleportPoint = character.Torso.worldCenterOfMass.WithY(ground) + Vector3.right * teleportDistance * 0.66f * character.FacingDirection;
                            if (Physics.CheckSphere(teleportPoint, 0.5f, LayerMasks.Ground | LayerMasks.Default))
                            {
                                teleportPoint = character.Torso.worldCenterOfMass.WithY(ground) + Vector3.right * teleportDistance * 0.5f * character.FacingDirection;
                                if (Physics.CheckSphere(teleportPoint, 0.5f, LayerMasks.Ground | LayerMasks.Default))
                                {
                                    teleportPoint = character.Torso.worldCenterOfMass.WithY(ground) + Vector3.right * teleportDistance * 0.33f * character.FacingDirection;
                                    if (Physics.CheckSphere(teleportPoint, 0.5f, LayerMasks.Ground | LayerMasks.Default))
                                    {
                                        teleportPoint = character.Torso.worldCenterOfMass.WithY(ground);
                                        if (Physics.CheckSphere(teleportPoint, 0.5f, LayerMasks.Ground | LayerMasks.Default))
                                        {
                                            // Last resort keeps the torso's own position, so the
                                            // teleport offset is zero and the character does not
                                            // move.
                                            teleportPoint = character.Torso.worldCenterOfMass;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //effect like we're about to warp
        SingletonBehaviour<EffectsController>.Instance.MakeWhiteSparks(teleportPoint, 0.4f, Vector3.up, 2f, 10, 1);
    }

    /// <summary>
    /// Appel chaque frame pour gérer le state du movement
    /// </summary>
    /// <param name="character">Personnage déclenchant le movement state</param>
    /// <param name="input">Input du personnage</param>
    /// <param name="physics">Physique du personnage</param>
    /// <param name="time">Temps dans le state de movement</param>
    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        //Handle slow anim
        if (slowAmount > 0 && !_hasTeleported)
        {
            // Lerp clamps its factor to 1, so when deltaTime * slowAmount is 1 or more, horizontal
            // speed drops to zero in one frame.
            character.Torso.velocity = character.Torso.velocity.WithX(Mathf.Lerp(character.Torso.velocity.x, 0, Time.deltaTime * slowAmount));
            // This cancels gravity's pull each frame and adds 4 more upward, so the character
            // rises slightly until the teleport.
            character.Torso.velocity += Vector3.up * (-Physics.gravity.y + 4) * Time.deltaTime;
        }

        //disperse enemies
        if (!_hasShovedEnemies && time > teleportTime - 0.15f)
        {
            // With the default 0.25 this runs once, when time passes 0.10. That is before the
            // teleport at 0.20, so enemies at the arrival point are cleared first.
            SingletonBehaviour<EffectsController>.Instance.CreateSmallWhiteRing(character.Torso.worldCenterOfMass);
            _hasShovedEnemies = true;
            character.GetComponentInChildren<SendAnimationMessages>().ShakeOffGrabbedEnemies(true);

            KnockAwayEnemies(character, teleportPoint, 1.2f, 9f);
        }

        //make the teleport
        if (time >= teleportTime - 0.05f && !_hasTeleported)
        {
            // The teleport block is placed before the exit check. A long frame can reach both in
            // one frame, and the move still happens before ExitState.
            _hasTeleported = true;
            if (spawnObjectBehind != null)
            {
                // The same floor formula as EnterState, so the prefab sits at the height of the
                // departure point.
                float ground = character.Floor * 4f + 1.2f;
                GameObject.Instantiate(spawnObjectBehind, character.Torso.worldCenterOfMass.WithY(ground), Quaternion.identity);
            }
            character.GetComponentInChildren<SendAnimationMessages>().ShakeOffGrabbedEnemies(true);

            // Negative force flips the push direction, and the force passed to the damage is
            // negative too.
            KnockAwayEnemies(character, character.Torso.worldCenterOfMass + Vector3.up * 0.2f, 0.4f, -3f);

            //tp effect
            SingletonBehaviour<EffectsController>.Instance.CreateSmallWhiteRing(teleportPoint);

            //tp
            physics.TeleportPosition((teleportPoint - character.Torso.worldCenterOfMass).WithZ(0), false);

            //effect like we've arrived
            teleportSound.Play(teleportPoint);
            SingletonBehaviour<EffectsController>.Instance.MakeWhiteSparks(teleportPoint, 0.4f, Vector3.up, 12, 15, 1);

            //time vibration
            SingletonBehaviour<TimeManager>.Instance.Stutter(0.12f);

            //if hero smells bad
            if (SingletonBehaviour<PassiveManager>.Instance.DoesHeroSmellBad())
            {
                SingletonBehaviour<EffectsController>.Instance.MakeStinkLines(teleportPoint, Vector3.up, 20, 0.6f);

                List<CharacterMovement> enemyMovements = new List<CharacterMovement>();

                // 1024 is the bitmask for layer 10 only.
                Collider[] enemies = Physics.OverlapSphere(teleportPoint, 1.6f, 1024);
                foreach (Collider col in enemies)
                {
                    var charMov = col.GetComponentInParent<CharacterMovement>();
                    // The list stops an enemy with several colliders from being knocked more than
                    // once.
                    if (charMov.Health.IsAlive == true && !enemyMovements.Contains(charMov))
                    {
                        charMov.Knock(Vector3.zero, teleportPoint, 5);
                        charMov.ReactToSmell(character);
                        enemyMovements.Add(charMov);
                    }
                }
            }
        }

        //finish
        if (time >= teleportTime)
        {
            // The check uses >=, so the state ends on the first frame at or past teleportTime.
            character.CharacterColors.Flash();
            character.ExitState();
        }
    }

    private static void KnockAwayEnemies(CharacterMovement character, Vector3 worldDodgePoint, float range, float force)
    {
        // Only colliders on layer 10 (bitmask 1024) are found.
        var enemies = Physics.OverlapSphere(worldDodgePoint, range, 1024);
        var hits = new List<Health>();

        foreach (var col in enemies)
        {
            var health = col.GetComponentInParent<Health>();
            // Hits are grouped by Health, so each character is hit once however many colliders
            // overlap.
            if (hits.Contains(health) == false)
            {
                hits.Add(health);
                var difXFromMe = health.Unit.Movement.Torso.worldCenterOfMass.x - worldDodgePoint.x;
                // X direction is 2 within 60% of range and 1 beyond it, signed by the side and by
                // the force. With range 1.2, an enemy 0.5 away gets ±2. Mathf.Sign(0) is 1, so an
                // enemy exactly at the point goes right.
                health.TakeDamage(new Damage(character.Unit, 0, DamageType.Force, null, worldDodgePoint,
                    new Vector3(((Mathf.Abs(difXFromMe) < range * .6f ? 1f : 0f) + 1f) * Mathf.Sign(difXFromMe) * Mathf.Sign(force), 1, 0), null, force));
            }
        }
    }

    public override void ExitState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        //cancel dodging character layer
        character.GetComponent<AssignCharacterLayers>().StopDodging();

        base.ExitState(character, input, physics, time);
    }

    public override void CopyValues(CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);

        // copyPrefab must be a TeleportMovementState, or the cast gives null and this throws.
        teleportTime = (copyPrefab as TeleportMovementState).teleportTime;
        teleportDistance = (copyPrefab as TeleportMovementState).teleportDistance;
        spawnObjectBehind = (copyPrefab as TeleportMovementState).spawnObjectBehind;
        slowAmount = (copyPrefab as TeleportMovementState).slowAmount;
        teleportSound = (copyPrefab as TeleportMovementState).teleportSound;
    }
    public override bool IsDodging()
    {
        // This state always counts as a dodge.
        return true;
    }
}
