/*
 * An asset listing clips to pick from at random, with a volume and a pitch range; equal min and
 * max give a fixed pitch.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Effect Sound Bank", menuName = "Sound/Effect Sound Bank")]
public class EffectSoundBank : ScriptableObject
{
    public AudioClip[] clips;
    public float volume = 1f;
    public float minPitch = 1f;
    public float maxPitch = 1f;
}
