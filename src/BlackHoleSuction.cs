/*
 * Pulls units on layer 10 toward this object's position every physics step and holds them until
 * the object is destroyed. Each FixedUpdate first drags the body parts of units it has already
 * captured toward the centre. It then captures new units in range with a zero-damage force hit and
 * turns their gravity off. OnDestroy turns gravity back on for every captured unit.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlackHoleSuction : MonoBehaviour
{
	List<Health> alreadyHitHealths = new List<Health>();

	/// <summary>
	/// The hero's floor when this component starts; later floor changes of the hero are not
	/// followed, and units on other floors are never captured.
	/// </summary>
	int floor;

	private void Start() {
		floor = UnitManager.Instance.GetHero().Movement.Floor;
	}

	private void FixedUpdate() {
		SuckEnemies(UnitManager.Instance.GetHero().Movement, transform.position.WithZ(0), 4f, -5f);
	}

	void SuckEnemies(CharacterMovement character, Vector3 worldPoint, float range, float force) {
		foreach (var health in alreadyHitHealths) {
			var xDiff = health.Unit.Movement.Torso.worldCenterOfMass.x - worldPoint.x;
			var yDiff = health.Unit.Movement.Torso.worldCenterOfMass.y - worldPoint.y;

			var mag = Mathf.Sqrt(xDiff * xDiff + yDiff * yDiff);

			// Unit vector in the XY plane from the torso toward the centre, so every impulse below
			// pulls inward; only the head of a living unit is pushed the other way, at half
			// strength.
			var forceVector = new Vector3((xDiff / mag) * -1, (yDiff / mag) * -1, 0);

			health.Unit.Movement.AddVelocityToAllBodies(forceVector * 0.1f);

			health.Unit.Movement.Torso.AddForceAtPosition(new Vector3((xDiff / mag) * -1, (yDiff / mag) * -1, 0) * 1.2f, health.Unit.Movement.Torso.transform.TransformPoint(Vector3.forward * 2), ForceMode.VelocityChange);
			health.Unit.Movement.RightHand.AddForceAtPosition(forceVector * 1.2f, health.Unit.Movement.RightHand.transform.TransformPoint(Vector3.up), ForceMode.VelocityChange);
			health.Unit.Movement.LeftHand.AddForceAtPosition(forceVector * 1.2f, health.Unit.Movement.LeftHand.transform.TransformPoint(Vector3.up), ForceMode.VelocityChange);
			health.Unit.Movement.LeftLeg.AddForceAtPosition(forceVector, health.Unit.Movement.LeftLeg.transform.TransformPoint(Vector3.up), ForceMode.VelocityChange);
			health.Unit.Movement.RightLeg.AddForceAtPosition(forceVector, health.Unit.Movement.RightLeg.transform.TransformPoint(Vector3.up), ForceMode.VelocityChange);
			if (health.IsAlive) {
				health.Unit.Movement.Head.AddForceAtPosition(forceVector * -0.5f, health.Unit.Movement.Head.transform.TransformPoint(Vector3.up), ForceMode.VelocityChange);
			}
			health.Unit.Movement.SlowMovement(Time.deltaTime * 4);

			if (health.IsAlive && !health.Unit.Movement.IsStunned && Mathf.Abs(xDiff) < 1.3f) {
				health.Unit.Movement.StartPanicking(true, 1f);
			}
		}

		foreach (var collider in Physics.OverlapSphere(worldPoint, range, 1 << 10)) {
			Health health = collider.GetComponentInParent<Health>();
			if (alreadyHitHealths.Contains(health)) {
				continue;
			}
			if (health.Unit.Movement == character) {
				continue; //dont hit yourself
			}
			if (health.Unit.Floor != floor) {
				continue;
			}
			alreadyHitHealths.Add(health);
			var xDiff = health.Unit.Movement.Torso.worldCenterOfMass.x - worldPoint.x;
			var yDiff = health.Unit.Movement.Torso.worldCenterOfMass.y - worldPoint.y;

			health.Unit.Movement.ApplyGravityToAllBodies(false);

			// Knockback x is doubled inside 60% of the range. With range 4 and force -5, xDiff 1
			// gives (1+1)*1*-1 = -2 and xDiff 3 gives -1, so x points toward the centre; y is 2
			// plus the height offset.
			health.TakeDamage(new Damage(character.Unit, 0, DamageType.Force, null, worldPoint,
				new Vector3((((Mathf.Abs(xDiff) < range * 0.6f) ? 1 : 0) + 1) * Mathf.Sign(xDiff) * Mathf.Sign(force), 2 + yDiff, 0),
				null, force));
		}

	}

	private void OnDestroy() {
		if (alreadyHitHealths.Count > 0) {
			foreach (var health in alreadyHitHealths) {
				health.Unit.Movement.ApplyGravityToAllBodies(true);
				health.Unit.Movement.HeadBecomeFragile();
			}
		}
	}
}
