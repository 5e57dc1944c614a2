/*
 * Fires the first child Weapon the character has on the animation's action event, then leaves the
 * state once more than 0.25 s have passed. EnterState also searches inactive children and shows
 * the pistol model if a weapon was found. PerformAction logs an error instead of firing when none
 * was found.
 */
using UnityEngine;

public class FireGunMovementState : CharacterMovementState
{
    /// <summary>
    /// Cached on each entry and used by PerformAction, so the weapon lookup happens once per use.
    /// </summary>
    private Weapon _weapon;

    public override void EnterState(CharacterMovement character, CharacterInput input, CharacterPhysics physics)
    {
        base.EnterState(character, input, physics);
        _weapon = character.GetComponentInChildren<Weapon>(true);

        if (_weapon != null)
        {
            character.GetComponentInParent<CharacterWeaponVisibility>().ShowWeapon(WeaponType.Pistol);
        }
    }

    public override void PerformAction(CharacterMovement character, CharacterPhysics physics, int actionCount, AnimationMessageData data = null)
    {
        base.PerformAction(character, physics, actionCount, null);

        if (_weapon != null)
        {
            _weapon.Fire(character);
        }
        else
        {
            Debug.LogError("No weapon found");
        }
    }

    public override void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        if (time > 0.25f)
        {
            character.ExitState();
        }
    }

    public override void CopyValues(CharacterMovementState copyPrefab)
    {
        base.CopyValues(copyPrefab);
    }
}
