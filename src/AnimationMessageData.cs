/*
 * A data asset of tuning values that other code reads: timing, speed, range, size, forces,
 * direction, offset, effect flags, a sound bank and two movement states. It holds no logic of its
 * own.
 */
using UnityEngine;

public class AnimationMessageData : ScriptableObject
{
    public float time;

    public float speed;

    public float range;

    public float size;

    public Vector3 force;

    public Vector3 instantForce;

    public float forwardForce;

    public Vector3 direction;

    public Vector3 offset;

    public bool specialEffect;

    public bool extraSpecialEffect;

    public bool isVocalEffect;

    public EffectSoundBank sound;

    public CharacterMovementState playMovementState;

    public CharacterMovementState specialMovementState;
}
