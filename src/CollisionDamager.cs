/*
 * Deals damage from a character's moving rigidbody during a timed window. Enable opens the window:
 * it reads the DamageData from the parent CharacterMovement, clears the list of targets already
 * hit, and swaps in highlight and optional low-friction materials. While the window is open,
 * FixedUpdate samples velocity and, when the body moves fast, sweeps a sphere for enemy Health.
 * OnCollisionEnter handles direct contacts. Both routes build a Damage object and record each
 * Health so it is hit once per window. Disable closes the window and restores the materials.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollisionDamager : MonoBehaviour
{
	[SerializeField]
	private PhysicMaterial _lowFrictionMaterial;

	[SerializeField]
	private PhysicMaterial _normalFrictionMaterial;

	[SerializeField]
	private Collider endCollider;

	[SerializeField]
	private float _range = 1f;

	[SerializeField]
	private float _minVelocity = 1f;

	[SerializeField]
	private Vector3 _localOffset = new Vector3(0f, 0.33f, 0f);

	private float _enableTime = -1f;

	private int _comboIndex = -1;

	private Material _normalMaterial;

	private Material _hilightMaterial;

	[SerializeField]
	private Renderer _renderer;

	/// <summary>
	/// Each Health is damaged at most once per window. Enable and ClearAlreadyHits empty this list.
	/// </summary>
	private List<Health> _alreadyHitHealths = new List<Health>();

	private Unit _unit;

	private CharacterMovement _movement;

	private Rigidbody _rigidbody;

	/// <summary>
	/// The rigidbody velocity sampled at the start of each FixedUpdate. It scales knockback and is
	/// added to the velocity of the body that was hit.
	/// </summary>
	private Vector3 _lastVelocity;

	private AttackIndicator _attackIndicator;

	private DamageData _damageData;

	/// <summary>
	/// Set to true the first time the body moves fast along the damage's extra-force direction.
	/// Once set, a turn away from that direction can end the window early.
	/// </summary>
	private bool _isMovingFastAndTrue;

	public Rigidbody Rigidbody => _rigidbody;

	private void Awake()
	{
		_unit = GetComponentInParent<Unit>();
		_rigidbody = GetComponent<Rigidbody>();
		_movement = GetComponentInParent<CharacterMovement>();
		// Without an EffectsController the materials stay null, and the null checks in Enable and
		// Disable then skip the material swaps.
		if (SingletonBehaviour<EffectsController>.HasInstance)
		{
			SingletonBehaviour<EffectsController>.Instance.GetDamageMaterials(_unit.Faction, ref _normalMaterial, ref _hilightMaterial);
		}
		_attackIndicator = SingletonBehaviour<EffectsController>.Instance.GetAttackIndicator(_movement);
		_attackIndicator.Setup(this, _unit, 1);
		_attackIndicator.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Expects Awake to have run. The DamageData may be null; the sweep and contact damage then do
	/// nothing, but the window still runs out.
	/// </summary>
	public void Enable(float time)
	{
		_attackIndicator.Appear();
		_enableTime = time;
		base.enabled = true;
		_isMovingFastAndTrue = false;
		_alreadyHitHealths.Clear();
		_damageData = _movement.GetDamageData();
		_comboIndex = _movement.CurrentMovementStateComboIndex;
		if (_damageData != null && _damageData.reduceFriction && endCollider != null)
		{
			endCollider.sharedMaterial = _lowFrictionMaterial;
		}
		if (_hilightMaterial != null)
		{
			_renderer.sharedMaterial = _hilightMaterial;
		}
	}

	private void FixedUpdate()
	{
		_lastVelocity = _rigidbody.velocity;
		// Inside FixedUpdate, Time.deltaTime returns the fixed step. For example, Enable(0.3) with
		// a 0.02 step lasts about 15 physics steps.
		_enableTime -= Time.deltaTime;
		if (_enableTime <= 0f)
		{
			Disable();
			return;
		}
		if (_lastVelocity.magnitude > 4f && _damageData != null)
		{
			// When an AddForceForTime component exists, the sweep runs only if the velocity lies
			// within 60 degrees of its force, because a dot product above 0.5 means an angle under
			// cos⁻¹(0.5).
			if (GetComponent<AddForceForTime>() == null || Vector3.Dot(GetComponent<AddForceForTime>().force.normalized, _lastVelocity.normalized) > 0.5f)
			{
				// The sphere is centred on the world position of the local offset and its radius
				// comes from the DamageData. The layer mask is one of two values, chosen by
				// whether this unit is a Hero.
				Collider[] hitColliders = Physics.OverlapSphere(base.transform.TransformPoint(_localOffset), _damageData.range, (_unit.Faction != FactionType.Hero) ? 512 : 1024);
				bool overridden = false;
				// Another enabled CollisionDamager inside the sphere ends this one's window, and
				// no damage is dealt in this step.
				if (_damageData.canBeOverridenByCounterDamage)
				{
					foreach (Collider collider in hitColliders)
					{
						CollisionDamager otherDamager = collider.GetComponentInParent<CollisionDamager>();
						if (otherDamager != null && otherDamager.enabled && otherDamager != this)
						{
							overridden = true;
							Disable();
						}
					}
				}
				if (!overridden)
				{
					foreach (Collider collider in hitColliders)
					{
						Health health = collider.GetComponentInParent<Health>();
						if (health != null && health.Unit.Faction != _unit.Faction && !_alreadyHitHealths.Contains(health))
						{
							TryDamageEnemy(base.transform.TransformPoint(_localOffset), collider, health);
						}
					}
				}
			}
			if (!_isMovingFastAndTrue)
			{
				_isMovingFastAndTrue = IsLastVelocityFastAndTrue();
			}
		}
		if (_isMovingFastAndTrue && _damageData != null && _damageData.endDamagerWhenTravellingWrongDirection && !IsLastVelocityFastAndTrue())
		{
			Disable();
		}
	}

	public bool HasAlreadyHit(Health h)
	{
		return _alreadyHitHealths.Contains(h);
	}

	public void ClearAlreadyHits()
	{
		_alreadyHitHealths.Clear();
	}

	public void TryDamageEnemy(Vector3 point, Collider c, Health h)
	{
		// Mathf.Sign returns 1 for zero. The expression yields FacingDirection when the point is
		// on the facing side and its negation otherwise. For example, facing 1 with the point 0.5
		// to the left of the torso gives -1.
		int hitDirection = ((int)Mathf.Sign(point.x - _movement.Torso.transform.position.x) == _movement.FacingDirection) ? _movement.FacingDirection : (-_movement.FacingDirection);
		int targetDirection = ((int)Mathf.Sign(h.Unit.Position.x - _movement.Torso.transform.position.x) == _movement.FacingDirection) ? _movement.FacingDirection : (-_movement.FacingDirection);
		// A one-directional attack needs both the contact point and the target's position to be in
		// front of the attacker.
		if (!_damageData.canDamageBothDirections && (hitDirection != _movement.FacingDirection || targetDirection != _movement.FacingDirection))
		{
			return;
		}
		// Shake, stutter and combo feedback happen only for living targets; damage is still
		// applied to dead ones.
		if (h.IsAlive)
		{
			SingletonBehaviour<CameraShake>.Instance.ShakeRumble(.2f, .5f, 1);
			if (_damageData.causeStutter && SingletonBehaviour<TimeManager>.HasInstance)
			{
				SingletonBehaviour<TimeManager>.Instance.Stutter();
			}
			if (_damageData.isHeroDamage && SingletonBehaviour<ComboCounter>.HasInstance)
			{
				SingletonBehaviour<ComboCounter>.Instance.IncreaseComboCount(1);
			}
		}
		// For attacks that hit both ways, the direction is taken again from the torso's centre of
		// mass, so the extra force pushes the target away on either side.
		if (_damageData.canDamageBothDirections)
		{
			hitDirection = (int)Mathf.Sign(h.Unit.Position.x - _movement.Torso.worldCenterOfMass.x);
		}
		_damageData.dealDamageToBodySound.Play(base.transform.position);
		_alreadyHitHealths.Add(h);
		Rigidbody hitRigidbody = c.GetComponentInParent<Rigidbody>();
		h.TakeDamage(new Damage(_unit, _damageData.GetDamage(), _damageData.damageType, hitRigidbody, point, _lastVelocity * _damageData.velocitySpeedM + _damageData.GetExtraForce(_movement.FacingDirection, hitDirection), _rigidbody, _damageData.explosionForce, _damageData));
		// The attacker's sampled velocity is added on top of the knockback carried by the Damage.
		hitRigidbody.velocity += _lastVelocity;
		_movement.HasDealtDamageTo(h);
	}

	/// <summary>
	/// Acts only while enabled and when the relative speed is above _minVelocity. It reads only the
	/// first contact point.
	/// </summary>
	private void OnCollisionEnter(Collision collision)
	{
		if (!base.enabled || !(collision.relativeVelocity.magnitude > _minVelocity))
		{
			return;
		}
		int contactDirection = ((int)Mathf.Sign(collision.contacts[0].point.x - _movement.Torso.transform.position.x) == _movement.FacingDirection) ? _movement.FacingDirection : (-_movement.FacingDirection);
		if (_damageData != null && (_damageData.canDamageBothDirections || contactDirection == _movement.FacingDirection))
		{
			if (_damageData.canBeOverridenByCounterDamage && collision.rigidbody != null)
			{
				CollisionDamager otherDamager = collision.rigidbody.GetComponent<CollisionDamager>();
				if (otherDamager != null && otherDamager.enabled && otherDamager != this)
				{
					Disable();
					return;
				}
			}
			Health health = collision.collider.GetComponentInParent<Health>();
			if (health != null && health.Unit.Faction != _unit.Faction && !_alreadyHitHealths.Contains(health))
			{
				int targetDirection = (int)Mathf.Sign(health.Unit.Position.x - _movement.Torso.transform.position.x);
				// alwaysDamageOnContact lets a target whose position is behind the attacker be
				// hit, as long as the contact point itself passed the facing check above.
				if (_damageData.alwaysDamageOnContact || _damageData.canDamageBothDirections || targetDirection == _movement.FacingDirection)
				{
					if (health.IsAlive)
					{
						SingletonBehaviour<CameraShake>.Instance.ShakeRumble(.2f, .5f, 1);
						if (_damageData != null && _damageData.causeStutter)
						{
							SingletonBehaviour<TimeManager>.Instance.Stutter();
						}
						if (_damageData.isHeroDamage && SingletonBehaviour<ComboCounter>.HasInstance)
						{
							SingletonBehaviour<ComboCounter>.Instance.IncreaseComboCount(1);
						}
					}
					_damageData.dealDamageToBodySound.Play(base.transform.position);
					_alreadyHitHealths.Add(health);
					health.TakeDamage(new Damage(_unit, _damageData.GetDamage(), _damageData.damageType, collision.rigidbody, collision.contacts[0].point, _lastVelocity * _damageData.velocitySpeedM + _damageData.GetExtraForce(_movement.FacingDirection, _movement.FacingDirection), _rigidbody, _damageData.explosionForce, _damageData));
					collision.rigidbody.velocity += _lastVelocity;
					_movement.HasDealtDamageTo(health);
				}
			}
			// Props are checked whatever happened in the Health branch and are not recorded as
			// hit. The velocity factor is 0.4 + baseDamage × 0.33, so a baseDamage of 2 gives
			// 1.06, and the extra force is cut to 10%.
			IDamageableProp prop = collision.collider.GetComponentInParent<IDamageableProp>();
			if (prop != null)
			{
				prop.TakeDamage(new Damage(_unit, _damageData.GetDamage(), DamageType.Melee, collision.rigidbody, collision.contacts[0].point, _lastVelocity * (0.4f + _damageData.baseDamage * 0.33f) + _damageData.GetExtraForce(_movement.FacingDirection, _movement.FacingDirection) * 0.1f, _rigidbody, _damageData.explosionForce, _damageData));
			}
		}
	}

	/// <summary>
	/// Setting the time to zero keeps a stale countdown from carrying over, since only Enable
	/// reopens the window.
	/// </summary>
	public void Disable()
	{
		_enableTime = 0f;
		base.enabled = false;
		if (_normalMaterial != null)
		{
			_renderer.sharedMaterial = _normalMaterial;
		}
		if (endCollider != null)
		{
			endCollider.sharedMaterial = _normalFrictionMaterial;
		}
	}

	/// <summary>
	/// True when speed is above 2 and the velocity points the same way as the extra force mirrored
	/// by facing. For example, extra force (3,1,0) while facing -1 becomes (-3,1,0), and a velocity
	/// of (-5,0,0) gives a positive dot product. The caller must make sure DamageData is not null.
	/// </summary>
	public bool IsLastVelocityFastAndTrue()
	{
		if (_lastVelocity.magnitude > 2f)
		{
			return Vector3.Dot(_lastVelocity.normalized, _damageData.extraForce.WithX(_damageData.extraForce.x * _movement.FacingDirection).normalized) > 0f;
		}
		return false;
	}
}
