/*
 * Walks a character along Z to targetZ and then locks it there. EnterState unlocks Z, fixes the
 * travel sign and picks a random facing. RunState eases Z speed toward run speed in that sign and
 * exits once the target is reached, passed, or 3 s have gone by. ExitState snaps to targetZ and
 * relocks Z if within 0.2, and otherwise hands the remaining distance to LerpToZPosition.
 */
using UnityEngine;

public class MoveInZMovementState : CharacterMovementState {
    public float lerpSpeedStrength = 12f;
    
    public float targetZ;

    private int zDirection;

    public override void EnterState(CharacterMovement character, CharacterInput input, CharacterPhysics physics) {
        base.EnterState(character, input, physics);
        
        character.Torso.SetConstraint(RigidbodyConstraints.FreezePositionZ, false);

        // Mathf.Sign returns 1 for 0, so starting exactly at targetZ counts as moving toward +Z.
        zDirection = (int)Mathf.Sign(targetZ - character.Torso.worldCenterOfMass.z);
        
        // The integer Random.Range excludes 2, so this yields -1 or 1.
        character.ForceFacingDirection(Random.Range(0, 2) * 2 - 1);
    }

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time) {
        character.Torso.velocity = character.Torso.velocity.WithZ(
            Mathf.Lerp(character.Torso.velocity.z, zDirection * character.RunSpeed, Time.deltaTime * 24));
        character.Torso.velocity = character.Torso.velocity.WithX(
            character.Torso.transform.forward.x * character.RunSpeed * 0.7f);

        // Comparing with >= or <= ends the state even if a frame steps past targetZ.
        if (zDirection > 0 && character.Torso.worldCenterOfMass.z >= targetZ)
        {
            character.ExitState();
        }
        else if (zDirection < 0 && character.Torso.worldCenterOfMass.z <= targetZ)
        {
            character.ExitState();
        }
        else if (time > 3f)
        {
            Debug.LogError("How did this take this long?");
            character.ExitState();
        }
    }

    public override void ExitState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time) {
        base.ExitState(character, input, physics, time);

        // The 0.2 tolerance decides between snapping to targetZ and adding LerpToZPosition.
        if (Mathf.Abs(targetZ - character.Torso.worldCenterOfMass.z) > 0.2f)
        {
            character.Torso.gameObject.AddComponent<LerpToZPosition>().SetZTarget(targetZ);
        }
        else
        {
            character.Torso.transform.position = character.Torso.transform.position.WithZ(targetZ);
            character.Torso.SetConstraint(RigidbodyConstraints.FreezePositionZ, true);
        }
    }

    public override void CopyValues(CharacterMovementState copyPrefab) {
        base.CopyValues(copyPrefab);
        
        lerpSpeedStrength = ((MoveInZMovementState) copyPrefab).lerpSpeedStrength;
        targetZ = ((MoveInZMovementState) copyPrefab).targetZ;
    }
}
