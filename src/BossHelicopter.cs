/*
 * Brings a helicopter down from above the camera, hangs a character from its railing for a short
 * time, then lets the character go and flies off upward. TeleportToHelicopter shows the
 * helicopter, places it above the camera's top edge on the side away from the hero, sets it
 * descending and starts the drop-off coroutine. The coroutine joins the character's right hand to
 * the railing, slows the character, releases it, then switches the helicopter to ascending and
 * hides it. Update moves the object every frame according to the two flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossHelicopter : SingletonBehaviour<BossHelicopter>
{
	[SerializeField]
	private Transform _railing;
	[SerializeField]
	private CharacterMovementState _clingToState;

	[SerializeField]
	private Rigidbody _railingGripLeft;
	[SerializeField]
	private Rigidbody _railingGripRight;

	private ConfigurableJoint _leftArmJoint;
	private ConfigurableJoint _rightArmJoint;


	[SerializeField]
	private GameObject _helicopterHolder;

	private float _targetHeight;

	private bool _descending;
	private bool _asscending;

	private Coroutine _dropOffRoutine;

	protected override void Awake()
	{
		base.Awake();
		_helicopterHolder.SetActive(false);

		_targetHeight = transform.position.y;
		// Hides the helicopter 5 units above its placed height until it is called;
		// TeleportToHelicopter replaces _targetHeight.
		transform.position = transform.position.WithY(_targetHeight + 5);
	}

	public void TeleportToHelicopter(CharacterMovement transportingCharacter)
	{
		_helicopterHolder.SetActive(true);
		
		// The helicopter hovers 2.6 units below the camera's top and starts 1 unit above it, so it
		// descends 3.6 units, about 1.8 s at Update's 2 units per second.
		_targetHeight = SingletonBehaviour<CameraManager>.Instance.MaxY - 2.6f;
		// Enters on the side opposite the hero: a hero at x = 3 puts the helicopter at x = -6.
		if (SingletonBehaviour<UnitManager>.Instance.GetHero().Position.x > 0)
		{
			transform.position = new Vector3(-6, SingletonBehaviour<CameraManager>.Instance.MaxY + 1, transform.position.z);
		}
		else
		{
			transform.position = new Vector3(6, SingletonBehaviour<CameraManager>.Instance.MaxY + 1, transform.position.z);
		}

		_descending = true;
		// A disabled CharacterMovement no longer gets Update callbacks, so the character cannot
		// steer while it hangs.
		transportingCharacter.enabled = false;
		// Places the character 0.4 units below the railing at z = 0, with the railing's rotation.
		transportingCharacter.CharacterPhysics.TeleportToPosition(_railing.rotation, _railing.position.WithZ(0) - Vector3.up * 0.4f, true);
		transportingCharacter.PlayMovementState(_clingToState, true);

		// Only one drop-off coroutine runs; a new call restarts it.
		if(_dropOffRoutine != null)
		{
			StopCoroutine(_dropOffRoutine);
		}
		_dropOffRoutine = StartCoroutine(HelpCharacterDropOffHelicopter(transportingCharacter));
	}

	/// <summary>
	/// Adds the joint to the railing body and connects it to the arm, anchored 0.3 units up the
	/// arm. Springs of 1200 with damper 7 pull it back, within a 1.4-unit limit. The caller must
	/// destroy the returned joint.
	/// </summary>
	public ConfigurableJoint CreateJoint(Rigidbody armBody, Rigidbody railingBody)
	{
		ConfigurableJoint armJoint = railingBody.gameObject.AddComponent<ConfigurableJoint>();
		armJoint.connectedBody = armBody;
		armJoint.autoConfigureConnectedAnchor = false;
		armJoint.connectedAnchor = Vector3.up * 0.3f;
		armJoint.anchor = Vector3.zero;

		armJoint.xMotion = armJoint.yMotion = armJoint.zMotion = ConfigurableJointMotion.Limited;
		JointDrive drive = armJoint.xDrive;
		drive.positionSpring = 1200;
		drive.maximumForce = 1200;
		drive.positionDamper = 7;
		armJoint.xDrive = armJoint.yDrive = armJoint.zDrive = drive;

		SoftJointLimit lim = armJoint.linearLimit;
		lim.limit = 1.4f;
		armJoint.linearLimit = lim;

		return armJoint;
	}

	private IEnumerator HelpCharacterDropOffHelicopter(CharacterMovement transportingCharacter)
	{
		// Waits briefly so the teleport and the cling state take effect before movement is
		// stopped.
		yield return new WaitForSeconds(0.01f);
		transportingCharacter.StopMovement();
		
		_rightArmJoint = CreateJoint(transportingCharacter.RightHand, _railingGripRight);

		// Runs for 1.5 s in physics steps. Each step slows the character by fixedDeltaTime * 5,
		// for example 0.1 at a 0.02 s step.
		float timer = 1.5f;
		while (timer > 0)
		{
			timer -= Time.fixedDeltaTime;
			transportingCharacter.SlowMovement(Time.fixedDeltaTime * 5.0f);
			yield return new WaitForFixedUpdate();
		}
		Destroy(_rightArmJoint);
		transportingCharacter.ExitState();
		transportingCharacter.enabled = true;
		yield return new WaitForSeconds(0.25f);
		_descending = false;
		_asscending = true;
		// Rising at 2 units per second, the helicopter climbs about 7 units before it is hidden.
		yield return new WaitForSeconds(3.5f);
		_helicopterHolder.SetActive(false);
	}

	private void Update()
	{
		// Descending is checked first, so a new call to TeleportToHelicopter brings the helicopter
		// back down even while it is still ascending.
		if (_descending)
		{
			transform.position = Vector3.MoveTowards(transform.position, transform.position.WithY(_targetHeight), Time.deltaTime * 2);
		}
		else if(_asscending)
		{
			// The target height is only a far-away goal; the holder is hidden long before it is
			// reached.
			transform.position = Vector3.MoveTowards(transform.position, transform.position.WithY(1000000), Time.deltaTime * 2);
		}
	}
}
