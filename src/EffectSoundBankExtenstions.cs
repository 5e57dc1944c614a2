/*
 * Plays a random clip from a bank through one shared AudioSource that is created on first use.
 * Each call moves that source and replaces its clip, so a new sound cuts off the one before it. An
 * empty or null bank returns null and plays nothing.
 */
using UnityEngine;

public static class EffectSoundBankExtenstions
{
    static AudioSource _source;

    public static AudioSource Play(this EffectSoundBank soundBank)
    {
        // Without a position, the sound plays at the world origin.
        return soundBank.Play(Vector3.zero);
    }

    public static AudioSource Play(this EffectSoundBank soundBank, Vector3 position)
    {
        if (soundBank == null || soundBank.clips == null || soundBank.clips.Length == 0)
            return null;

        if (_source == null)
            _source = new GameObject("Effect Sounds").AddComponent<AudioSource>();
        _source.transform.position = position;
        _source.clip = soundBank.clips[Random.Range(0, soundBank.clips.Length)];
        _source.volume = soundBank.volume;
        // A random pitch within the range, such as 0.9 to 1.1, varies repeats of the same clip.
        _source.pitch = Random.Range(soundBank.minPitch, soundBank.maxPitch);
        _source.Play();
        return _source;
    }
}
