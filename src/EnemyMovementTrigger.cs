/*
 * Finds characters inside a sphere for the first part of its life and makes each react once by
 * playing a movement state. It can also slow them, push them, add torque to the torso or make the
 * head fragile. Awake can snap the trigger to the ground below it and start it at a tenth of its
 * size. Each Update grows it back, counts down its life, and at the end either hands removal to
 * ShrinkAfterTime or destroys the object.
 */
using UnityEngine;

public class EnemyMovementTrigger : MonoBehaviour
{
	[SerializeField]
	private Vector3 offset;

	[SerializeField]
	private float range = 0.6f;

	[SerializeField]
	private bool requireRunning;

	[SerializeField]
	private bool alwaysIfRunning;

	[SerializeField]
	private bool requireHead = true;

	[SerializeField]
	private float _life = 2f;

	[SerializeField]
	private float _effectTimeM = 1f;

	[SerializeField]
	private bool triggerWithPlayerToo;

	[SerializeField]
	private CharacterMovementState _reactionState;

	[SerializeField]
	private bool _zeroZ = true;

	private ShrinkAfterTime _shrink;

	private float _startingLife = 1f;

	[SerializeField]
	private bool canClearAlreadyHit;

	[SerializeField]
	private float _addXTorque;

	[SerializeField]
	private bool _growFromTiny;

	[SerializeField]
	private float _movementM = 1f;

	[SerializeField]
	private Vector3 _addForce = Vector3.zero;

	private Vector3 originalSize;

	/// <summary>
	/// Seconds of active frames with no hit. After 0.6 of them the list of characters already hit
	/// is cleared.
	/// </summary>
	private float clearCounter;

	[SerializeField]
	private bool _stickToGround;

	[SerializeField]
	private bool _makeHeadFragile;

	[SerializeField]
	private EffectSoundBank _triggerSound;

	private System.Collections.Generic.List<CharacterMovement> _alreadyHitCharacters = new System.Collections.Generic.List<CharacterMovement>();

	private void Awake()
	{
		originalSize = base.transform.localScale;
		if (_growFromTiny)
		{
			base.transform.localScale = originalSize * 0.1f;
		}
		_startingLife = _life;
		// Casts 3 units down against the ground and platform layers, then sets z to zero on the
		// hit point.
		if (_stickToGround && Physics.Raycast(base.transform.position, -Vector3.up, out var hitInfo, 3f, LayerMasks.Ground | 1 << EnvironmentManager.platformLayer))
		{
			base.transform.position = hitInfo.point.WithZ(0f);
		}
	}

	private void Start()
	{
		_shrink = GetComponent<ShrinkAfterTime>();
	}

	private void Update()
	{
		bool hitAnyone = false;
		// Triggers only while the remaining life is at least this fraction of the start. For
		// example, a life of 2 with _effectTimeM 0.5 is active for the first second, and
		// _effectTimeM 1 allows only the first frame.
		if (_life >= _startingLife * _effectTimeM)
		{
			Collider[] colliders = Physics.OverlapSphere(((_zeroZ ? base.transform.position.WithZ(0f) : base.transform.position) + offset), range, triggerWithPlayerToo ? 1536 : 1024);
			foreach (Collider collider in colliders)
			{
				CharacterMovement character = collider.GetComponentInParent<CharacterMovement>();
				// Skips dead characters, characters already hit unless alwaysIfRunning is set and
				// they are running, non-head colliders when requireHead is set, and characters not
				// running when requireRunning is set.
				if (!character.Health.IsAlive || ((_alreadyHitCharacters.Contains(character) && (!alwaysIfRunning || !character.IsRunning())) || (requireHead && !(collider.GetComponentInParent<Rigidbody>() == character.Head)) || (requireRunning && !character.IsRunning())))
				{
					continue;
				}
				hitAnyone = true;
				character.PlayMovementState(_reactionState, true);
				if (_movementM < 1f)
				{
					character.CharacterPhysics.SlowMovement(_movementM);
				}
				_alreadyHitCharacters.Add(character);
				_triggerSound.Play(base.transform.position);
				if (_makeHeadFragile)
				{
					character.HeadBecomeFragile();
				}
				if (_addForce != Vector3.zero)
				{
					Debug.Log("Add force!");
					// The x part of the force is mirrored by the character's facing.
					character.AddVelocityToAllBodies(_addForce.WithX(_addForce.x * character.FacingDirection));
				}
				if (_addXTorque != 0f)
				{
					AddTorqueForTime.AddTorque(character.Torso.gameObject, SnapAxis.Z, _addXTorque, 0.3f);
				}
			}
			if (canClearAlreadyHit && _alreadyHitCharacters.Count > 0)
			{
				if (hitAnyone)
				{
					clearCounter = 0f;
				}
				else
				{
					clearCounter += Time.deltaTime;
					if (clearCounter > 0.6f)
					{
						_alreadyHitCharacters.Clear();
						clearCounter = 0f;
					}
				}
			}
		}
		if (_growFromTiny)
		{
			// Each frame closes 5·Δt of the remaining gap to the original scale.
			base.transform.localScale = Vector3.Lerp(base.transform.localScale, originalSize, Time.deltaTime * 5f);
		}
		_life -= Time.deltaTime;
		if (_life <= 0f)
		{
			// When ShrinkAfterTime is present, this component disables itself and leaves removal
			// to that component.
			if (_shrink != null)
			{
				_shrink.enabled = true;
				base.enabled = false;
			}
			else
			{
				Object.Destroy(base.gameObject);
			}
		}
	}
}
