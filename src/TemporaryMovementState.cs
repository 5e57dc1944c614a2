using UnityEngine;

/// <summary>
/// État de movement temporaire qui rend le contrôle une fois sa durée écoulée.
/// </summary>
public class TemporaryMovementState : CharacterMovementState
{
    public float duration = 4;
    public bool alwaysExitState;

	public override void RunState (CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
	{
        if (time > this.duration)
        {
            this.canInterrupt = true;
            this.takeFullControl = false;
            this.ConsiderExitingState(character, input, physics, time);
        }
	}

    /// <summary>
    /// Appelé quand la durée de l'état est écoulée ; quitte l'état si alwaysExitState est actif.
    /// </summary>
    protected virtual void ConsiderExitingState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        if (this.alwaysExitState)
        {
            character.ExitState();
        }
    }

    public override void CopyValues (CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);
        this.duration = (copyPrefab as TemporaryMovementState).duration;
        this.alwaysExitState = (copyPrefab as TemporaryMovementState).alwaysExitState;
    }
}
