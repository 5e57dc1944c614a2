/*
 * Periodically checks whether a living character has fallen out of play and, if an elevator has
 * been used higher up, returns it to the highest elevator. Checks stop for good once the character
 * dies or the victory screen reports a win. Before the teleport, each distinct character found
 * near the torso is told to release its grab.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeleportPlayerToHighestElevator : MonoBehaviour
{
    float _checkCounter;
    CharacterMovement _character;
    Health _health;

    private void Start()
    {
        _checkCounter = Random.value * 0.15f;
        _character = GetComponent<CharacterMovement>();
        _health = GetComponent<Health>();
    }

    private void Update()
    {
        _checkCounter += Time.deltaTime;
        if (_checkCounter >= 0.1f)
        {
            // The threshold is 0.1 but 0.15 is subtracted, so checks come about 0.15 seconds
            // apart; for example, a counter of 0.1 drops to -0.05.
            _checkCounter -= 0.15f;
            if (!_health.IsAlive || SingletonBehaviour<VictoryScreen>.HasInstance && SingletonBehaviour<VictoryScreen>.Instance.HasWon)
            {
                enabled = false;
                return;
            }

            if (_character.Position.y < SingletonBehaviour<CameraManager>.Instance.MinY - 2f)
            {
                // A character below the bound counts as falling only when it is off screen or
                // moving down faster than 13 units per second.
                if (!SingletonBehaviour<CameraManager>.Instance.IsOnScreen(_character.Position, 100f, 4f) || _character.Torso.velocity.y < -13f)
                {
                    if (Elevator.HasUsedAnElevator && Elevator.HighestElevator.transform.position.y > _character.Position.y)
                    {
                        // The layer mask searched depends on whether this character is a hero.
                        Collider[] overlaps = Physics.OverlapSphere(_character.Torso.worldCenterOfMass, 1.6f, _character.Unit.Faction == FactionType.Hero ? 1024 : 512);
                        if (overlaps.Length > 0)
                        {
                            List<CharacterMovement> grabbedMovements = new List<CharacterMovement>();
                            for (int i = 0; i < overlaps.Length; i++)
                            {
                                CharacterMovement character = overlaps[i].GetComponentInParent<CharacterMovement>();
                                if (!grabbedMovements.Contains(character))
                                {
                                    character.ReleaseGrab(false);
                                    grabbedMovements.Add(character);
                                }
                            }
                        }
                        Debug.Log("Teleport back " + name);
                        Elevator.TeleportToHighestElevator(_character);
                        // A teleport delays the next check by roughly two more seconds.
                        _checkCounter -= 2f;
                    }
                }
            }
        }
    }
}
