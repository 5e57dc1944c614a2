/*
 * Carries one hit as a plain serializable value: its source unit, amount and type, plus optional
 * physics context for where and how it landed.
 */
using System;
using UnityEngine;

[Serializable]
public class Damage
{
	public Unit owner;

	public float damageAmount;

	public DamageType damageType;

	public Rigidbody damagedRigidbody;

	public Vector3 damagePoint;

	public Vector3 damageVelocity;

	public Rigidbody damagingRigidbody;

	public float explosionForce;

	public DamageData data;

	/// <summary>
	/// Leaves the physics fields at zero or null and never assigns data, so data keeps its default
	/// of null.
	/// </summary>
	public Damage(Unit owner, float damageAmount, DamageType damageType)
	{
		this.owner = owner;
		this.damageAmount = damageAmount;
		this.damageType = damageType;
		damagedRigidbody = null;
		damagePoint = Vector3.zero;
		damageVelocity = Vector3.zero;
		damagingRigidbody = null;
		explosionForce = 0f;
	}

	/// <summary>
	/// Sets every field from the arguments; data falls back to null when omitted.
	/// </summary>
	public Damage(Unit owner, float damageAmount, DamageType damageType, Rigidbody damagedRigidbody, Vector3 damagePoint, Vector3 damageVelocity, Rigidbody damagingRigidbody, float explosionForce, DamageData data = null)
	{
		this.owner = owner;
		this.damageAmount = damageAmount;
		this.damageType = damageType;
		this.damagedRigidbody = damagedRigidbody;
		this.damagePoint = damagePoint;
		this.damageVelocity = damageVelocity;
		this.damagingRigidbody = damagingRigidbody;
		this.explosionForce = explosionForce;
		this.data = data;
	}
}
