/*
 * Spawns the game's visual and sound effects from prefabs and particle systems set in the
 * inspector, reached through the singleton instance. Particle effects call Emit on shared scene
 * systems one particle at a time, so each particle gets its own random size and velocity. Clouds,
 * rings, bottles, crescents and indicators are instantiated objects, mostly parented under this
 * controller. The faction passed in picks which spark, blood and material set is used. The static
 * ApplyExplosionForce pushes nearby rigidbodies and applies zero-amount Force damage to units of
 * other factions on one floor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectsController : SingletonBehaviour<EffectsController>
{
	/// <summary>
	/// When false, MakeDamageNumber returns at once and spawns nothing.
	/// </summary>
	[SerializeField] private bool _showDamageNumbers = true;
	
	[SerializeField] private DamageNumber _damageNumberPrefab;
	[SerializeField] private GameObject _damageCrescent;
	
	/// <summary>
	/// Blood, spark, crescent and body materials come in faction variants, and the faction argument
	/// of each method picks one of them.
	/// </summary>
	[SerializeField] private ParticleSystem _damageEnemyBlood;
	[SerializeField] private ParticleSystem _damageHeroBlood;
	[SerializeField] private ParticleSystem _damageNeutralBlood;
	
	[SerializeField] private ParticleSystem _heroSparks;
	[SerializeField] private ParticleSystem _enemySparks;
	[SerializeField] private ParticleSystem _neutralSparks;
	
	[SerializeField] private ParticleSystem _yellowSparks;
	[SerializeField] private ParticleSystem _whiteSparks;
	
	[SerializeField] private ParticleSystem _woodChips;
	[SerializeField] private ParticleSystem _whiteChips;
	[SerializeField] private ParticleSystem _glassChips;
	
	[SerializeField] private ParticleSystem _stinkLines;
	[SerializeField] private ParticleSystem _sleepZs;
	
	[SerializeField] private Material _heroCresentMaterial;
	[SerializeField] private Material _neutralCresentMaterial;

	[SerializeField] private MindAttackRing _mindAttackRing;

	[SerializeField] private Rigidbody _fartCloud;
	[SerializeField] private Rigidbody _emptyBottle;
	
	[SerializeField] private Projectile _pooProjectile;
	[SerializeField] private Rigidbody _dustCloud;
	[SerializeField] private Rigidbody _dustCloudSmall;
	[SerializeField] private Rigidbody _dustCloudTiny;
	[SerializeField] private Rigidbody _dustCloudDot;
	[SerializeField] private Rigidbody _sleepLine;
	
	[SerializeField] private Material _heroMaterial;
	[SerializeField] private Material _heroDamageHilightMaterial;
	[SerializeField] private Material _enemyMaterial;
	[SerializeField] private Material _enemyDamageHilightMaterial;
	[SerializeField] private Material _neutralMaterial;
	[SerializeField] private Material _neutralDamageHilightMaterial;
	
	[SerializeField] private AttackIndicator _attackIndicator;
	
	[SerializeField] private ParticleSystem _hitImpactParticle;

	[SerializeField] private EffectSoundBank _earthquakeSound;

	[SerializeField] private GameObject _whiteRing;
	[SerializeField] private GameObject _smallWhiteRing;


	public void MakeDamageNumber(int number, Vector3 position)
	{
		if (!_showDamageNumbers) return;
		// The number is parented under this controller, so it moves and is destroyed along with
		// it.
		DamageNumber damageNumber = Instantiate(_damageNumberPrefab, position, Quaternion.identity, transform);
		damageNumber.Setup(number);
	}
	
	public void MakeYellowSparks(Vector3 worldCenterOfMass, Vector3 velocity, float explosionsSpeed, int sparkCount, float sizeM)
	{
		Vector3 sparkPos = worldCenterOfMass + Vector3.zero.WithZ(0f);
		ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams
		{
			velocity = velocity,
			position = sparkPos,
			applyShapeToPosition = true,
			startSize = (0.05f) * sizeM,
		};
		
		ParticleSystem particles = _yellowSparks;
		for (int i = 0; i < sparkCount; i++)
		{
			// The product of two uniform randoms leans toward zero, so most sparks are near 0.06 ×
			// sizeM and only a few reach 0.09 × sizeM.
			emitParams.startSize = (0.06f + UnityEngine.Random.value * UnityEngine.Random.value * 0.03f) * sizeM;
			// Each spark gets the shared velocity plus its own random burst of explosionsSpeed; a
			// sparkCount of 0 emits nothing.
			emitParams.velocity = velocity + UnityEngine.Random.onUnitSphere.WithZ(0f) * explosionsSpeed;
			particles.Emit(emitParams, 1);
		}
	}
	
	public void MakeWhiteSparks(Vector3 worldCenterOfMass, float radius, Vector3 velocity, float explosionsSpeed, int sparkCount, float sizeM)
	{
		Vector3 sparkPos = worldCenterOfMass + Vector3.zero.WithZ(0f);
		ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams
		{
			velocity = velocity,
			applyShapeToPosition = true,
			startSize = (0.05f) * sizeM,
		};
		
		ParticleSystem particles = _whiteSparks;
		for (int i = 0; i < sparkCount; i++)
		{
			// Unlike MakeYellowSparks, each white spark starts at its own point scattered around
			// the center, at a distance scaled by radius.
			emitParams.position = sparkPos + UnityEngine.Random.onUnitSphere.MultiplyY(2f) * radius;
			emitParams.startSize = (0.05f + UnityEngine.Random.value * UnityEngine.Random.value * 0.02f) * sizeM;
			emitParams.velocity = velocity + UnityEngine.Random.onUnitSphere.WithZ(0f) * explosionsSpeed;
			particles.Emit(emitParams, 1);
		}
	}


	public void MakeSparks(Vector3 worldCenterOfMass, Vector3 velocity)
	{
	}
	
	public void MakeSparks(Transform followTrnasform, Vector3 worldOffset, Vector3 velocity, int sparkCount, float sizeM, FactionType faction)
	{
		// Runs as a coroutine on this controller, so the emission continues across frames and
		// stops only when the routine finishes or this controller's GameObject is deactivated or
		// destroyed.
		StartCoroutine(MakeSparksRoutine(followTrnasform, worldOffset, velocity, sparkCount, sizeM, faction));
	}

	private IEnumerator MakeSparksRoutine(Transform followTrnasform, Vector3 worldOffset, Vector3 velocity, int sparkCount, float sizeM, FactionType faction)
	{
		// followTrnasform must exist when the routine starts, because its position is read here
		// before any null check; it may be destroyed later.
		Vector3 sparkPos = followTrnasform.position + worldOffset;
		ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams
		{
			velocity = velocity,
			position = sparkPos,
			applyShapeToPosition = true,
			startSize = (0.05f) * sizeM,
		};
		
		// Enemy and Hero each have their own sparks, and every other faction falls back to the
		// neutral system.
		ParticleSystem particles = faction == FactionType.Enemy ? _enemySparks : faction == FactionType.Hero ? _heroSparks : _neutralSparks;
		// Only about two thirds of sparkCount are emitted. With sparkCount 10 the bound is 6.6, so
		// i runs from 0 to 6 and seven sparks come out.
		for (int i = 0; i < sparkCount * 0.66f; i++)
		{
			emitParams.startSize = (0.06f + UnityEngine.Random.value * UnityEngine.Random.value * 0.03f) * sizeM;
			// The random spread is 0.6 of the current velocity's length, so it shrinks as velocity
			// is damped below.
			emitParams.velocity = velocity + UnityEngine.Random.onUnitSphere.WithZ(0f) * velocity.magnitude * 0.6f;
			particles.Emit(emitParams, 1);

			// After every sixth spark (i = 5, 11, 17…) the routine waits 0.033 s, which spreads
			// the burst out over time.
			if (i % 6 == 5)
			{
				yield return new WaitForSeconds(0.033f);
					
				// If the followed transform is gone, sparks keep coming from the last position
				// with undamped velocity. Otherwise they follow it and slow by 15% for each batch.
				if (followTrnasform != null)
				{
					sparkPos = followTrnasform.position + worldOffset;
					emitParams.position = sparkPos;
					velocity *= 0.85f;
				}
			}
		}
	}

	public void MakeHitImpactPuff(Vector3 pos)
	{
		// The puff has no parent and is destroyed after one second.
		Destroy(Instantiate(_hitImpactParticle, pos.WithZ(-0.05f), Quaternion.identity).gameObject, 1);
	}

	public void MakeBlood(Vector3 damagePoint, Vector3 velocity, int bloodCount, FactionType faction)
	{
		ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams
		{
			velocity = velocity,
			position = damagePoint,
			applyShapeToPosition = true,
			startSize = 0.09f,
		};

		// Enemy and Neutral each have their own blood, and Hero or any other faction uses the hero
		// blood.
		ParticleSystem particles = faction == FactionType.Enemy ? _damageEnemyBlood : faction == FactionType.Neutral ? _damageNeutralBlood : _damageHeroBlood;
		// The first burst is about two thirds of bloodCount. For example, bloodCount 9 gives a
		// bound of 5.94 and six drops, sized 0.07–0.14, thrown at twice the velocity with a spread
		// of 0.7 of its length.
		for (int i = 0; i < bloodCount * 0.66f; i++)
		{
			emitParams.startSize = 0.07f + UnityEngine.Random.value * UnityEngine.Random.value * 0.07f;
			emitParams.velocity = velocity * 2f + UnityEngine.Random.onUnitSphere.WithZ(0f) * velocity.magnitude * 0.7f;
			particles.Emit(emitParams, 1);
		}
		
		emitParams.startSize = 0.05f;

		// The second burst is about a third: three drops for bloodCount 9. These are smaller,
		// faster (2.5 × velocity) and spread wider (2.2 of its length).
		for (int i = 0; i < bloodCount * 0.33f; i++)
		{
			emitParams.startSize = 0.06f + UnityEngine.Random.value * 0.02f;
			emitParams.velocity = velocity * 2.5f + UnityEngine.Random.onUnitSphere.WithZ(0f) * velocity.magnitude * 2.2f;
			particles.Emit(emitParams, 1);
		}

		GameObject crescent = Instantiate(_damageCrescent, damagePoint, Quaternion.LookRotation(velocity.normalized, Vector3.back), transform);
		// Enemy keeps the prefab's crescent material; only Hero and Neutral swap it, through
		// sharedMaterial on the first child renderer.
		if (faction == FactionType.Hero)
		{
			crescent.GetComponentInChildren<Renderer>().sharedMaterial = _heroCresentMaterial;
		}
		else if (faction == FactionType.Neutral)
		{
			crescent.GetComponentInChildren<Renderer>().sharedMaterial = _neutralCresentMaterial;
		}
		
		// The crescent is a brief flash that is removed after 0.23 seconds.
		Destroy(crescent, 0.23f);
	}

	public void MakeMindAttackRing(Vector3 position, int floor)
	{
		var mindAttackRing = Instantiate(_mindAttackRing, position, Quaternion.identity, transform);
		mindAttackRing.Setup(position, floor);
	}

	public void MakeWoodChips(Vector3 worldCenterOfMass, Vector3 velocity, float explosionForce)
	{
		Vector3 sparkPos = worldCenterOfMass;
		ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams
		{
			velocity = velocity,
			position = sparkPos,
			applyShapeToPosition = true,
		};
		
		// The bound is 28.38, so i runs from 0 to 28 and every call emits 29 chips.
		for (int i = 0; i < 4 * 7.095f; i++)
		{
			// Chips are long and thin, 0.1–0.25 wide and 0.4–1.0 long, and the whole size is then
			// scaled by 0.3–1.0.
			emitParams.startSize3D = new Vector3(0.1f + UnityEngine.Random.value * 0.15f, 0.4f + UnityEngine.Random.value * 0.6f, 0.1f) * (0.3f + UnityEngine.Random.value * 0.7f);
			emitParams.velocity = velocity * 2f + UnityEngine.Random.onUnitSphere.WithZ(0f) * explosionForce;
			_woodChips.Emit(emitParams, 1);
		}
	}
	
	public void MakeWhiteChips(int count, Vector3 worldCenterOfMass, Vector3 velocity, float explosionForce)
	{
		Vector3 sparkPos = worldCenterOfMass;
		ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams
		{
			velocity = velocity,
			position = sparkPos,
			applyShapeToPosition = true,
		};
		
		// Emits exactly count chips, so zero or a negative count emits none; MakeGlassChips below
		// does the same on the glass system.
		for (int i = 0; i < count; i++)
		{
			emitParams.startSize3D = new Vector3(0.04f + UnityEngine.Random.value * 0.03f, 0.05f + UnityEngine.Random.value * 0.05f, 0.05f);
			emitParams.velocity = velocity * 2f + UnityEngine.Random.onUnitSphere.WithZ(0f) * explosionForce;
			_whiteChips.Emit(emitParams, 1);
		}
	}
	
	public void MakeGlassChips(int count, Vector3 worldCenterOfMass, Vector3 velocity, float explosionForce)
	{
		Vector3 sparkPos = worldCenterOfMass;
		ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams
		{
			velocity = velocity,
			position = sparkPos,
			applyShapeToPosition = true,
		};
		
		for (int i = 0; i < count; i++)
		{
			emitParams.startSize3D = new Vector3(0.04f + UnityEngine.Random.value * 0.03f, 0.05f + UnityEngine.Random.value * 0.05f, 0.05f);
			emitParams.velocity = velocity * 2f + UnityEngine.Random.onUnitSphere.WithZ(0f) * explosionForce;
			_glassChips.Emit(emitParams, 1);
		}
	}

	
	/// <summary>
	/// For any faction other than these three, both ref arguments are left as the caller passed
	/// them.
	/// </summary>
	public void GetDamageMaterials(FactionType faction, ref Material normalMaterial, ref Material hilightMaterial)
	{
		if (faction == FactionType.Hero)
		{
			normalMaterial = _heroMaterial;
			hilightMaterial = _heroDamageHilightMaterial;
		}
		else if (faction == FactionType.Enemy)
		{
			normalMaterial = _enemyMaterial;
			hilightMaterial = _enemyDamageHilightMaterial;
		}
		else if (faction == FactionType.Neutral)
		{
			normalMaterial = _neutralMaterial;
			hilightMaterial = _neutralDamageHilightMaterial;
		}	
	}

	public AttackIndicator GetAttackIndicator(CharacterMovement character)
	{
		// The indicator is made a child of the character so it moves with it, and the caller keeps
		// the returned instance.
		var attackIndicator = Instantiate(_attackIndicator, character.transform);
		return attackIndicator;
	}
	

	public void MakeFartCloud(Vector3 position, Vector3 velocity)
	{
		// The cloud is spawned with LookRotation(down, back) and given a random spin around z
		// between -40 and 40.
		Rigidbody dust = Instantiate(_fartCloud, position, Quaternion.LookRotation(Vector3.down, Vector3.back), transform);
		dust.velocity = velocity;       
		dust.angularVelocity = new Vector3(0, 0, -40f + UnityEngine.Random.value * 80f);
	}
	
	public void MakePooProjectile(CharacterMovement character, Vector3 position, Vector3 velocity)
	{
		// The projectile is not parented to this controller. It faces its travel direction with
		// world up as its up and receives the character through Setup.
		Projectile projectile = Instantiate(_pooProjectile, position, Quaternion.LookRotation(velocity.normalized, Vector3.up));
		projectile.Setup(character);
	}
	
	public void MakeDustCloud(Vector3 position, Vector3 direction, float speed, float rSpeed)
	{
		// Spawns five dot clouds. Each moves along direction at a different random fraction of
		// speed (0.2–0.6, 0.2–1.2, 0.2–1.6, 0.3–1.7, 0.7–1.1). Each also drifts sideways by a
		// random point inside the unit sphere, with its part along direction removed, scaled by
		// rSpeed.
		MakeDustCloud(position, direction * speed * (0.2f + UnityEngine.Random.value * 0.4f) + Vector3.ProjectOnPlane(UnityEngine.Random.insideUnitSphere, direction) * rSpeed, _dustCloudDot);
		MakeDustCloud(position, direction * speed * (0.2f + UnityEngine.Random.value * 1f) + Vector3.ProjectOnPlane(UnityEngine.Random.insideUnitSphere, direction) * rSpeed, _dustCloudDot);
		MakeDustCloud(position,
		direction * speed * (0.2f +  UnityEngine.Random.value * 1.4f) + Vector3.ProjectOnPlane(UnityEngine.Random.insideUnitSphere, direction) * rSpeed, _dustCloudDot);
		MakeDustCloud(position, direction * speed * (0.3f + UnityEngine.Random.value * 1.4f) + Vector3.ProjectOnPlane(UnityEngine.Random.insideUnitSphere, direction) * rSpeed, _dustCloudDot);
		MakeDustCloud(position, direction * speed * (0.7f + UnityEngine.Random.value * 0.4f) + Vector3.ProjectOnPlane(UnityEngine.Random.insideUnitSphere, direction) * rSpeed, _dustCloudDot);
	}

	public void SpawnExplosion(Explosion _explosionPrefab, Vector3 position, CharacterMovement character)
	{
		Explosion explosion = Instantiate(_explosionPrefab, position, Quaternion.identity);
		explosion.Setup(character);
	}
	
	public void MakeDustCloud(Vector3 position, Vector3 velocity, Rigidbody dustPrefab)
	{
		Rigidbody dust = Instantiate(dustPrefab, position, Quaternion.LookRotation(Vector3.down, Vector3.back), transform);
		dust.velocity = velocity;       
		// The spin around z is random between -20 and 20.
		dust.angularVelocity = new Vector3(0, 0, -20f + UnityEngine.Random.value * 40f);
	}

	public void CreateEmptyBottle(Vector3 position, Vector3 velocity)
	{
		Rigidbody dust = Instantiate(_emptyBottle, position, Quaternion.LookRotation(Vector3.down, Vector3.back), transform);
		dust.velocity = velocity;       
		// Setting up overrides the spawn rotation, so the bottle's up axis points along its
		// flight.
		dust.transform.up = velocity.normalized;
		dust.angularVelocity = new Vector3(0, 0, -20f + UnityEngine.Random.value * 40f);
	}

	public void CreateWhiteRing(Vector3 position)
	{
		// Both rings are spawned with forward along -Z, and nothing here removes them.
		Instantiate(_whiteRing, position, Quaternion.LookRotation(Vector3.back, Vector3.up), transform);
	}

	public void CreateSmallWhiteRing(Vector3 position)
	{
		Instantiate(_smallWhiteRing, position, Quaternion.LookRotation(Vector3.back, Vector3.up), transform);
	}


	public void MakeStinkLines(Vector3 position, Vector3 direction, float count, float radius = 0.25f)
	{
		ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams
		{
			velocity = direction,
			position = position,
			applyShapeToPosition = true,
			startSize = 0.06f,
		};
		
		// count is a float, so the loop runs for its ceiling: a count of 2.5 emits three lines.
		for (int i = 0; i < count; i++)
		{
			// The same random offset places a line's start at radius from position and adds an
			// outward push to three times direction.
			Vector3 delta = UnityEngine.Random.onUnitSphere.WithZ(0f);
			
			emitParams.position = position + delta * radius;
			emitParams.velocity = direction * 3f + delta;
			_stinkLines.Emit(emitParams, 1);
		}
	}

	public void CreateSleepZ(Vector3 pos)
	{
		ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams
		{
			position = pos,
			applyShapeToPosition = true
		};
		_sleepZs.Emit(emitParams, 1);
	}

	public void EarthQuakeEffects(Unit causingUnit)
	{
		// Only plays a sound at the causing unit's position.
		_earthquakeSound.Play(causingUnit.Position);
	}

	public void LevitateEffects(Unit causingUnit)
	{
	}
	
	/// <summary>
	/// Static, so it can be called without the singleton instance.
	/// </summary>
	public static void ApplyExplosionForce(Vector3 pos, float range, float force, Unit suckingUnit, FactionType factionSucking, int floor)
	{
		List<Health> healths = new List<Health>();
		
		// The box is range wide, 4.4 tall and 4 deep around pos. The layer mask depends on whether
		// the given faction is Hero, with Default and Ground added.
		Collider[] impactAfectedExplosions = Physics.OverlapBox(pos, new Vector3(range / 2, 2.2f, 2.0f), Quaternion.identity, (factionSucking == FactionType.Hero ? 1024 : 512) | LayerMasks.Default | LayerMasks.Ground);
		for (int i = 0; i < impactAfectedExplosions.Length; i++)
		{
			Collider col = impactAfectedExplosions[i];
			Rigidbody rb = col.GetComponentInParent<Rigidbody>();
			if (rb != null)
			{
				// The impulse is scaled by the body's mass capped at 1, so a body of mass 0.5 gets
				// half the force and mass 1 or more gets all of it. The falloff radius is 1.4 ×
				// range, a bit past the box's edge.
				rb.AddExplosionForce(force * (rb.mass < 1f ? rb.mass : 1f), pos, range * 1.4f, -0.4f, ForceMode.Impulse);    
			}
			Health health = col.GetComponentInParent<Health>();
			// The list stops a unit with several colliders from being damaged more than once.
			// Units of the given faction or on another floor are skipped.
			if (health != null && health.Unit.Faction != factionSucking && health.Unit.Floor == floor && !healths.Contains(health))
			{
				// The damage amount is 0, of type Force. The source part is the unit's torso, or
				// null when suckingUnit is null.
				health.TakeDamage(new Damage(suckingUnit, 0, DamageType.Force, suckingUnit == null ? null : suckingUnit.Movement.Torso, pos, Vector3.up * 0.4f, null, 3, null));	
				health.Unit.Movement.HeadBecomeFragile();

				healths.Add(health);
			}
		}
	}

	public void MakeSleepLine(Vector3 pos, Vector3 velocity)
	{
		// The line is parented under this controller and given its velocity right away.
		Rigidbody rb = Instantiate(_sleepLine, pos, Quaternion.identity, transform);
		rb.velocity = velocity;
	}
}
