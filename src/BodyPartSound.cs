/*
 * Plays the sound at the body part when an impact is at least _minImpactSpeed and the cooldown has
 * passed. The -10 start time lets the first impact play at once.
 */
using UnityEngine;

public class BodyPartSound : MonoBehaviour
{
	[SerializeField]
	private EffectSoundBank _sound;

	[SerializeField]
	private float _minImpactSpeed = 2f;

	[SerializeField]
	private float _cooldown = 0.2f;

	private float _lastPlayTime = -10f;

	public void PlaySound(float impactSpeed)
	{
		if (impactSpeed >= _minImpactSpeed && Time.time - _lastPlayTime > _cooldown)
		{
			_lastPlayTime = Time.time;
			_sound.Play(transform.position);
		}
	}
}
