/*
 * A ScriptableObject asset that describes one movement or attack state and also serves as the
 * template for per-character runtime copies. CreateInstanceFromPrefab first follows failed
 * conditions to their alternate states, then makes a new object of the same runtime type, fills it
 * through the virtual CopyValues and links it back through prefab. EnterState pushes the physics
 * multipliers and animation, ExitState ends combos for damaging states and hides any shown weapon,
 * and the remaining virtual members are empty or false defaults that subclasses can override.
 */
using UnityEngine;

public class CharacterMovementState : ScriptableObject
{
    public string moveName;

    [TextArea]
    public string moveDescription;

    public Sprite icon;

    public int maxAmmo;

    public bool isGun;

    public DamageData damageData;

    public CharacterMovementState combinedMove;

    /// <summary>
    /// Checked in order by CreateInstanceFromPrefab. An empty array means the state is never
    /// redirected.
    /// </summary>
    public MovementStateCondition[] _conditions = new MovementStateCondition[0];

    public string fullBodyAnimationState;

    public float holdUprightForceM = 1f;

    public float facingDirectionM = 1f;

    public float legJointFollowForceM = 1f;

    public float armsJointFollowForceM = 1f;

    public float maintainHeightOffset;

    public bool canInterrupt = true;

    public bool canInterruptWithSameState;

    public bool takeFullControl;

    public bool canThinkDuring;

    public bool autoPlayInCombo;

    public Vector3 attackIndicatorOffset;

    /// <summary>
    /// CopyValues does not copy this field, so each instance starts at the default. ExitState hides
    /// this weapon and resets the field to None.
    /// </summary>
    [HideInInspector]
    public WeaponType showWeaponType;

    /// <summary>
    /// Set on each runtime copy to the asset it came from. CopyValues does not copy it.
    /// </summary>
    [HideInInspector]
    public CharacterMovementState prefab;

    /// <summary>
    /// -1 means no combo index has been assigned. CopyValues does not copy it, so every fresh
    /// instance starts at -1 until SetComboIndex is called.
    /// </summary>
    protected int _comboIndex = -1;

    public int ComboIndex => _comboIndex;

    public CharacterMovementState CreateInstanceFromPrefab(CharacterMovement character)
    {
        foreach (MovementStateCondition condition in _conditions)
        {
            // The first condition that fails and has an alternate wins, and the alternate's own
            // conditions are then checked against the same character. A failing condition with no
            // alternate is skipped.
            if (!condition.Evaluate(character) && condition.alternateState != null)
            {
                return condition.alternateState.CreateInstanceFromPrefab(character);
            }
        }
        // Creating by GetType() yields the asset's subclass rather than the base class; because
        // CopyValues is virtual, that subclass can also copy its own extra fields.
        CharacterMovementState instance = (CharacterMovementState)CreateInstance(GetType());
        instance.name = name;
        instance.CopyValues(this);
        instance.prefab = this;
        return instance;
    }

    public virtual void CopyValues(CharacterMovementState copyPrefab)
    {
        moveName = copyPrefab.moveName;
        moveDescription = copyPrefab.moveDescription;
        icon = copyPrefab.icon;
        maxAmmo = copyPrefab.maxAmmo;
        isGun = copyPrefab.isGun;
        damageData = copyPrefab.damageData;
        combinedMove = copyPrefab.combinedMove;
        // The array is assigned by reference, so the instance and the asset share one conditions
        // array. The combinedMove reference above is shared the same way.
        _conditions = copyPrefab._conditions;
        fullBodyAnimationState = copyPrefab.fullBodyAnimationState;
        holdUprightForceM = copyPrefab.holdUprightForceM;
        facingDirectionM = copyPrefab.facingDirectionM;
        legJointFollowForceM = copyPrefab.legJointFollowForceM;
        armsJointFollowForceM = copyPrefab.armsJointFollowForceM;
        maintainHeightOffset = copyPrefab.maintainHeightOffset;
        canInterrupt = copyPrefab.canInterrupt;
        canInterruptWithSameState = copyPrefab.canInterruptWithSameState;
        takeFullControl = copyPrefab.takeFullControl;
        canThinkDuring = copyPrefab.canThinkDuring;
        autoPlayInCombo = copyPrefab.autoPlayInCombo;
        attackIndicatorOffset = copyPrefab.attackIndicatorOffset;
    }

    public void SetComboIndex(int comboIndex)
    {
        _comboIndex = comboIndex;
    }

    public virtual void EnterState(CharacterMovement character, CharacterInput input, CharacterPhysics physics)
    {
        physics.SetHoldUprightForce(holdUprightForceM);
        physics.SetFacingForceM(facingDirectionM);
        physics.SetLegJointForces(legJointFollowForceM);
        physics.SetArmsJointForces(armsJointFollowForceM);
        physics.SetMaintainHeightOffset(maintainHeightOffset);
        // An empty or null animation name leaves the animator playing whatever it was.
        if (!string.IsNullOrEmpty(fullBodyAnimationState))
        {
            physics.animator.Play(fullBodyAnimationState);
        }
    }

    public virtual void PreUpdate(CharacterMovement character, CharacterInput input, CharacterPhysics physics)
    {
    }

    public virtual void RunState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
    }

    public virtual void ExitState(CharacterMovement character, CharacterInput input, CharacterPhysics physics, float time)
    {
        if (damageData != null)
        {
            // Only damage-dealing states (those with damageData set) pass their exit time to the
            // character's combo check.
            character.ConsiderEndingCombo(time);
        }
        if (showWeaponType != WeaponType.None)
        {
            character.WeaponVisibility.HideWeapon(showWeaponType);
            showWeaponType = WeaponType.None;
        }
    }

    public virtual void PerformAction(CharacterMovement character, CharacterPhysics physics, int actionCount, AnimationMessageData data = null)
    {
    }

    public virtual void SetChair(CharacterMovement character, OfficeChair chair)
    {
    }

    public virtual void SetLadder(CharacterMovement character, Ladder ladder)
    {
    }

    /// <summary>
    /// Default answers for a plain state. A subclass may override any of these three.
    /// </summary>
    public virtual bool IsDodging()
    {
        return false;
    }

    public virtual bool IsWorking()
    {
        return false;
    }

    public virtual bool ShouldDamageOnCollision()
    {
        return false;
    }
}
