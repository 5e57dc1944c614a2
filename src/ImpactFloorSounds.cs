/*
 * Plays an impact sound when this rigidbody hits a ground-layer object fast enough. BecomeFragile
 * arms a timer. A hard ground hit inside that window plays the fragile sound instead, deals force
 * damage to the parent Health once and disarms the timer.
 */
using UnityEngine;

public class ImpactFloorSounds : MonoBehaviour
{
	[SerializeField]
	private EffectSoundBank _impactSound;

	[SerializeField]
	private EffectSoundBank _fragileImpactSound;

	[SerializeField]
	private float _minImpactSpeed = 3f;

	[SerializeField]
	private float _fragileTime = 2f;

	[SerializeField]
	private float _fragileDamage = 1f;

	private float _fragileCounter;

	private Health _health;

	private Rigidbody _rigidbody;

	private void Awake()
	{
		_health = GetComponentInParent<Health>();
		_rigidbody = GetComponent<Rigidbody>();
	}

	public void BecomeFragile()
	{
		_fragileCounter = _fragileTime;
	}

	private void Update()
	{
		if (_fragileCounter > 0f)
		{
			_fragileCounter -= Time.deltaTime;
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		// Both checks must pass: the object is on the ground layer and the relative speed is at
		// least _minImpactSpeed, 3 by default.
		if (((1 << collision.gameObject.layer) & LayerMasks.Ground) == 0 || collision.relativeVelocity.magnitude < _minImpactSpeed)
		{
			return;
		}
		if (_fragileCounter > 0f)
		{
			_fragileCounter = 0f;
			_fragileImpactSound.Play(transform.position);
			_health.TakeDamage(new Damage(null, _fragileDamage, DamageType.Force, _rigidbody, transform.position, Vector3.zero, null, 0f));
		}
		else
		{
			_impactSound.Play(transform.position);
		}
	}
}
