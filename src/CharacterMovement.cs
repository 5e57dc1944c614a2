/*
 * Runs a physics-driven humanoid, hero or enemy, through a chain of movement states that are
 * created from prefabs. Awake gathers the sibling components and every child rigidbody. Start
 * turns off the limb damagers. After that, Update refreshes the floor number, counts down stun,
 * handles death and corpse fading, and either picks a state through CalculateState or lets input
 * and AI start one. FixedUpdate advances the active state's timer and runs it. PlayMovementState
 * is the single place where the active state is swapped. Hurt, Die, TryJump and TryAttack all go
 * through it, and they share _stunTime, _currentMovementState and the unwrapped combo counter
 * _moveListIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the body-part rigidbodies, the damagers and the serialized state prefabs listed at the end
/// of the class. The public accessors near the top expose them to states, AI and managers without
/// allowing reassignment.
/// </summary>
public class CharacterMovement : MonoBehaviour
{
	/// <summary>
	/// Built from the torso transform's position, not its centre of mass, and raised 0.1 units.
	/// GetFollowPosition below uses the same base but raises it 0.3.
	/// </summary>
	public Vector3 Position
	{
		get
		{
			return _rigidbody.transform.position + Vector3.up * 0.1f;
		}
	}


	public Vector3 GetFollowPosition
	{
		get
		{
			return _rigidbody.transform.position + Vector3.up * 0.3f;
		}
	}

	/// <summary>
	/// Holds the result of CalculateFloor, which is floor(y / 4). It stays at -1000 until the first
	/// CalculateFloor in Start.
	/// </summary>
	public int Floor
	{
		get
		{
			return _floor;
		}
	}


	/// <summary>
	/// Raised only in Update, whenever the freshly calculated floor is above it, so it never goes
	/// down.
	/// </summary>
	public int MaxFloor
	{
		get
		{
			return _maxFloor;
		}
	}

	public Health Health
	{
		get
		{
			return _health;
		}
	}


	public Unit Unit
	{
		get
		{
			return _unit;
		}
	}

	public Rigidbody Torso
	{
		get
		{
			return _rigidbody;
		}
	}

	public Rigidbody Spine1
	{
		get
		{
			return _spine1;
		}
	}

	public Rigidbody Spine2
	{
		get
		{
			return _spine2;
		}
	}

	public Rigidbody Head
	{
		get
		{
			return _head;
		}
	}


	public CharacterPhysics CharacterPhysics
	{
		get
		{
			return _physics;
		}
	}


	public CharacterInput Input
	{
		get
		{
			return _input;
		}
	}


	public EnemyAI AI
	{
		get
		{
			return _ai;
		}
	}


	public CharacterWeaponVisibility WeaponVisibility
	{
		get
		{
			return _weaponVisibility;
		}
	}


	public CharacterMovementState CurrentMovementState
	{
		get
		{
			return _currentMovementState;
		}
	}

	/// <summary>
	/// Gives -1 when no state is active, matching the "no index" value that PlayMovementState takes
	/// by default.
	/// </summary>
	public int CurrentMovementStateComboIndex
	{
		get
		{
			if (_currentMovementState != null)
			{
				return _currentMovementState.ComboIndex;
			}
			return -1;
		}
	}


	public int MoveIndex
	{
		get
		{
			return _moveListIndex;
		}
	}

	/// <summary>
	/// TryAttack bumps _moveListIndex right after starting a move and sets _stillPerformingMove, so
	/// during that move the move's own index is one lower. Example: starting slot 2 leaves
	/// _moveListIndex at 3, and this returns 2 until Update clears the flag.
	/// </summary>
	public int CurrentlyPerformingMoveOrMoveIndex
	{
		get
		{
			if (!_stillPerformingMove)
			{
				return _moveListIndex;
			}
			return _moveListIndex - 1;
		}
	}

	/// <summary>
	/// The boundary case goes to the injured speed: at exactly 0.5 normalized health the result is
	/// _movementInjuredSpeed (default 4), not _movementSpeed (default 10).
	/// </summary>
	public float RunSpeed
	{
		get
		{
			if (_health.NormalizedHealth > 0.5f)
			{
				return _movementSpeed;
			}
			return _movementInjuredSpeed;
		}
	}

	public int FacingDirection
	{
		get
		{
			return _facingDirection;
		}
	}

	public LockTorsoHeight LockTorsoHeight
	{
		get
		{
			return _lockTorsoHeight;
		}
	}

	public Rigidbody LeftHand
	{
		get
		{
			return _leftArm;
		}
	}

	public Rigidbody RightHand
	{
		get
		{
			return _rightArm;
		}
	}

	public Rigidbody LeftLeg
	{
		get
		{
			return _leftLeg;
		}
	}

	public Rigidbody RightLeg
	{
		get
		{
			return _rightLeg;
		}
	}

	public Rigidbody LeftThigh
	{
		get
		{
			return _leftThigh;
		}
	}

	public Rigidbody RightThigh
	{
		get
		{
			return _rightThigh;
		}
	}

	public Transform LeftHandEnd
	{
		get
		{
			return _leftFistEnd;
		}
	}

	public Transform RightHandEnd
	{
		get
		{
			return _rightFistEnd;
		}
	}

	/// <summary>
	/// True for any positive _stunTime. Hurt, SetStunTime, TumbleFromStanding and ReactToSmell
	/// raise it, and Update counts it down.
	/// </summary>
	public bool IsStunned
	{
		get
		{
			return _stunTime > 0f;
		}
	}

	public OfficeChair SittingOnChair
	{
		get
		{
			return _sittingOnChair;
		}
		set
		{
			_sittingOnChair = value;
		}
	}

	public int StickingBodyPartCount
	{
		get
		{
			return _stickingBodyParts.Count;
		}
	}

	public SkippedEnemy SkippedEnemy
	{
		get
		{
			return _skippedEnemy;
		}
	}

	public CharacterColors CharacterColors
	{
		get
		{
			return _characterColors;
		}
	}

	/// <summary>
	/// Caches every child Rigidbody once. Knock, AddTorqueRoutine and the velocity and gravity
	/// helpers all loop over this array, so bodies added later are not affected by them.
	/// </summary>
	private void Awake()
	{
		_allRigidbodies = GetComponentsInChildren<Rigidbody>();
		_input = base.GetComponent<CharacterInput>();
		_health = base.GetComponent<Health>();
		_unit = base.GetComponent<Unit>();
		_ai = base.GetComponent<EnemyAI>();
		_holdUpright = base.GetComponentInChildren<HoldUpright>();
		_maintainHeight = base.GetComponentInChildren<MaintainHeight>();
		_physics = base.GetComponent<CharacterPhysics>();
		_weaponVisibility = base.GetComponent<CharacterWeaponVisibility>();
		// HideAllWeapons is called here with no null check, so a CharacterWeaponVisibility must
		// sit on the same object.
		_weaponVisibility.HideAllWeapons();
		_lockTorsoHeight = base.GetComponentInChildren<LockTorsoHeight>();
		_characterColors = base.GetComponent<CharacterColors>();
		_guaranteeClimbingLadder = base.GetComponent<GuaranteeClimbingLadder>();
	}

	/// <summary>
	/// Starts with all five damagers off. A hero then resumes its combo position from the saved
	/// game state. CalculateFloor runs so that Floor is valid before the first Update compares
	/// against it.
	/// </summary>
	private void Start()
	{
		_rightFistDamager.Disable();
		_leftFistDamager.Disable();
		_leftFootDamager.Disable();
		_rightFootDamager.Disable();
		_headDamager.Disable();
		if (_unit.Faction == FactionType.Hero)
		{
			_moveListIndex = GameProgressManager.CurrentGameState.comboCount;
		}
		CalculateFloor();
	}

	private void Update()
	{
		// The old floor is kept before recalculating so that climbing can be detected. Moving up
		// at least one floor clears _missedAttacks, which ConsiderEndingComboRoutine uses to
		// decide when to reset the combo.
		int previousFloor = _floor;
		CalculateFloor();
		if (_floor > _maxFloor)
		{
			_maxFloor = _floor;
		}
		if (_floor > previousFloor)
		{
			_missedAttacks = 0;
		}
		if (_unit.Faction == FactionType.Hero)
		{
			// Hero only: looks up the FloorHolder at the torso's centre-of-mass height and acts
			// only when it changes from one non-null holder to another while the pacifist passive
			// is active. A higher floor number triggers skipping on the floor just left, passing
			// 2. Otherwise, as long as no elevator stands above the current floor, old floors are
			// checked again.
			FloorHolder previousFloorHolder = _currentFloorHolder;
			_currentFloorHolder = LevelGenerator.Instance.GetFloor(Torso.worldCenterOfMass.y);
			if (_currentFloorHolder != null && previousFloorHolder != null && _currentFloorHolder != previousFloorHolder && PassiveManager.HasInstance && PassiveManager.Instance.IsPacifist())
			{
				if (_currentFloorHolder.FloorNumber > previousFloorHolder.FloorNumber)
				{
					Debug.Log("try skip enemies");
					UnitManager.Instance.TriggerSkippedEnemies(_unit, previousFloor, 2);
				}
				else if (Elevator.HighestElevator == null || Elevator.HighestElevator.FloorHolder.FloorNumber <= _currentFloorHolder.FloorNumber)
				{
					Debug.Log("Check for previously skipped enemies");
					UnitManager.Instance.CheckForAlreadySkippedEnemiesOnOldFloor(_unit, _floor);
					// If the hero is no longer alive after that check, the current state is
					// exited. With no state left, CalculateState's dead branch can play the death
					// state.
					if (!Health.IsAlive)
					{
						ExitState();
					}
				}
			}
		}
		// _totalStunTime grows at four times real time while stunned. With breakOutOfStunState
		// assigned, about 2 s of continuous stun from zero (4 × 2 = 8) triggers a forced break-out
		// with 0.4 s of invulnerability. The total then drops to 4, so the next break-out needs
		// only about 1 s more.
		if (_stunTime > 0f && _health.IsAlive)
		{
			_totalStunTime += Time.deltaTime * 4f;
			if (breakOutOfStunState != null && _totalStunTime > 8f)
			{
				PlayMovementState(breakOutOfStunState, true);
				_health.SetInvulnerable(0.4f);
				_totalStunTime = 4f;
				CancelStun();
			}
			else
			{
				// When the stun runs out, MaintainHeight and HoldUpright are switched back on. An
				// exit-stun state is then chosen from a list.
				_stunTime -= Time.deltaTime;
				if (_stunTime <= 0f)
				{
					_maintainHeight.enabled = true;
					_holdUpright.enabled = true;
					// Exit-stun states rotate through exitStunCount modulo the array length.
					// Example: three entries with the count at 4 plays index 1. The low-health set
					// is used at or below half health when it is non-empty. The AI first rechecks
					// which way to face.
					if (Health.NormalizedHealth <= 0.5f && exitStunStatesLowHealth != null && exitStunStatesLowHealth.Length != 0)
					{
						if (AI != null)
						{
							AI.CheckFacingDirection();
						}
						PlayMovementState(exitStunStatesLowHealth[exitStunCount % exitStunStatesLowHealth.Length], true);
						exitStunCount++;
					}
					else if (exitStunStates != null && exitStunStates.Length != 0)
					{
						if (AI != null)
						{
							AI.CheckFacingDirection();
						}
						PlayMovementState(exitStunStates[exitStunCount % exitStunStates.Length], true);
						exitStunCount++;
					}
					// A hero whose torso has no gravity is switched to air swimming. This replaces
					// whatever exit-stun state was just started.
					if (Unit.Faction == FactionType.Hero && !Torso.useGravity)
					{
						Debug.Log("Is levitated ");
						PlayMovementState(airSwimmingState, true);
					}
				}
			}
		}
		else if (_stunTime > 0f && !_health.IsAlive)
		{
			_stunTime -= Time.deltaTime;
		}
		else
		{
			// Outside stun the accumulated total decays at real time and is clamped to 0..4. This
			// caps how much head start a new stun gets toward the break-out threshold of 8.
			_totalStunTime = Mathf.Clamp(_totalStunTime - Time.deltaTime, 0f, 4f);
		}
		if (_stunInvulnerabilityTime > 0f)
		{
			_stunInvulnerabilityTime -= Time.deltaTime;
		}
		// PreUpdate runs before any state selection this frame, so it sees the state that was
		// active during the last FixedUpdate.
		if (_currentMovementState != null)
		{
			_currentMovementState.PreUpdate(this, _input, _physics);
		}
		// With no state active, an idle variant is started. The injured idle needs health below
		// 0.41, a stricter limit than the 0.5 that RunSpeed and the injured run use.
		if (_currentMovementState == null)
		{
			if (!IsStunned)
			{
				if (idleInjuredState != null && Health.NormalizedHealth < 0.41f)
				{
					PlayMovementState(idleInjuredState, false);
				}
				else
				{
					PlayMovementState(idleState, false);
				}
			}
			else
			{
				PlayMovementState(idleStateStunned, false);
			}
		}
		// Corpse handling. Each branch needs the torso to be nearly still, below 0.5 units/s.
		if (!_health.IsAlive)
		{
			if (!_fadingCorpse)
			{
				bool heroNearby = UnitManager.Instance.IsHeroNearby(Torso.worldCenterOfMass, 3f);
				// The corpse scream needs the hero within 3 units, more than 1.5 s since
				// _lastCorpseFearTime, and the ScreamingCorpses passive. Setting that time to 1e7
				// makes the difference negative, so the corpse can't scream again until
				// ResetCorpseFearTime. Pushing _deathTime 2 s ahead also delays fading.
				if (Time.time - _lastCorpseFearTime > 1.5f & heroNearby && Torso.velocity.magnitude < 0.5f && PassiveManager.Instance.ScreamingCorpses())
				{
					_lastCorpseFearTime = 1E+07f;
					_deathTime = Time.time + 2f;
					PlayMovementState(deathStateFear, true);
				}
				else if (Time.time - _deathTime > 4f && Torso.velocity.magnitude < 0.5f && (!heroNearby || Time.time - _deathTime > 12f) && _characterColors.finishedFading)
				{
					_fadingCorpse = true;
					base.GetComponent<AssignCharacterLayers>().FadeOutOfExistence();
				}
			}
			else if ((Time.time - _deathTime > 8f && Torso.velocity.magnitude < 0.33f && Torso.useGravity) || Time.time - _deathTime > 14f)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
		// A living character whose centre of mass is more than 16 units from x = 0 takes damage
		// equal to its full max health with type OutOfBounds. Hurt and Die in this class skip the
		// knock impulse for that type.
		if (_killOutOfBounds && Health.IsAlive && Mathf.Abs(Torso.worldCenterOfMass.x) > 16f)
		{
			Debug.Log("Kill out of bounds " + base.name);
			Health.TakeDamage(new Damage(null, _health.maxHealth, DamageType.OutOfBounds, null, default(Vector3), default(Vector3), null, 2f, null));
		}
		if (_health.IsAlive && !IsStunned)
		{
			// Automatic state selection and the idle-combo timer run only while the current state
			// doesn't take full control. After 155.5 s of such frames the combo index returns to
			// 0. Any frame under a full-control state clears the timer.
			if (_currentMovementState == null || !_currentMovementState.takeFullControl)
			{
				CalculateState();
				_noAttackTime += Time.deltaTime;
				if (_noAttackTime > 155.5f && _moveListIndex > 0)
				{
					_moveListIndex = 0;
				}
			}
			else
			{
				_noAttackTime = 0f;
			}
			// A jump is refused while air swimming, while paused, or once a working state has run
			// for more than 0.4 s (see IsBusyWorking).
			if (_input.PressJump() && !IsAirSwimming() && !TimeManager.Instance.IsPaused && !IsBusyWorking())
			{
				TryJump();
			}
			if (_input.PressPrimary() && !TimeManager.Instance.IsPaused)
			{
				// Attacks started from primary input are not forced. TryAttack decides for itself
				// whether to interrupt, based on the current state's takeFullControl.
				TryAttack(false);
			}
			if (Unit.Faction == FactionType.Hero)
			{
				// Collectibles are picked up only when a pause menu exists, is closed, and time
				// isn't paused.
				if (PauseMenuContoller.HasInstance && !PauseMenuContoller.Instance.isMenuOpen && !TimeManager.Instance.IsPaused)
				{
					TryCollectCollectibles();
				}
				// Editor-only keys that play single attack states directly and forced, without
				// touching the combo counter or ammo.
				if (Application.isEditor)
				{
					if (UnityEngine.Input.GetKeyDown(KeyCode.T))
					{
						PlayMovementState(attackKickKneeState, true);
					}
					if (UnityEngine.Input.GetKeyDown(KeyCode.Y))
					{
						PlayMovementState(attackRoundhouseKickState, true);
					}
					if (UnityEngine.Input.GetKeyDown(KeyCode.F))
					{
						PlayMovementState(attackFlyKickState, true);
					}
					if (UnityEngine.Input.GetKeyDown(KeyCode.R))
					{
						PlayMovementState(attackPunchRightState, true);
					}
					if (UnityEngine.Input.GetKeyDown(KeyCode.G))
					{
						PlayMovementState(attackFireGunState, true);
					}
					if (UnityEngine.Input.GetKeyDown(KeyCode.H))
					{
						PlayMovementState(attackFirePistolState, true);
					}
					if (UnityEngine.Input.GetKeyDown(KeyCode.J))
					{
						PlayMovementState(attackFireMachineGunState, true);
					}
					if (UnityEngine.Input.GetKeyDown(KeyCode.V))
					{
						PlayMovementState(attackBicycleKickState, true);
					}
					if (UnityEngine.Input.GetKeyDown(KeyCode.B))
					{
						PlayMovementState(attackUpwardState, true);
					}
					if (UnityEngine.Input.GetKeyDown(KeyCode.U))
					{
						PlayMovementState(knifeThrowState, true);
					}
				}
				// In the editor, or while LeftControl is held, further keys act on the enemies
				// returned by GetAllEnemiesOnFloorInDirection with 0. Home deals 200 and F14 deals
				// 20. PageUp deals 200 and moves the hero 4 units up, one floor in
				// CalculateFloor's terms, then asks the level generator to reconsider. PageDown
				// moves 4 units down.
				if (UnityEngine.Input.GetKey(KeyCode.LeftControl) || Application.isEditor)
				{
					if (UnityEngine.Input.GetKeyDown(KeyCode.Home))
					{
						foreach (Unit enemy in UnitManager.Instance.GetAllEnemiesOnFloorInDirection(_unit, 0))
						{
							enemy.Health.TakeDamage(new Damage(_unit, 200f, DamageType.OutOfBounds, null, default(Vector3), default(Vector3), null, 2f, null));
						}
					}
					if (UnityEngine.Input.GetKeyDown(KeyCode.PageUp))
					{
						foreach (Unit enemy in UnitManager.Instance.GetAllEnemiesOnFloorInDirection(_unit, 0))
						{
							enemy.Health.TakeDamage(new Damage(_unit, 200f, DamageType.OutOfBounds, null, default(Vector3), default(Vector3), null, 2f, null));
						}
						base.transform.position += Vector3.up * 4f;
						LevelGenerator.Instance.ConsiderAlteringLevel();
					}
					if (UnityEngine.Input.GetKeyDown(KeyCode.F14))
					{
						foreach (Unit enemy in UnitManager.Instance.GetAllEnemiesOnFloorInDirection(_unit, 0))
						{
							enemy.Health.TakeDamage(new Damage(_unit, 20f, DamageType.OutOfBounds, null, default(Vector3), default(Vector3), null, 2f, null));
						}
					}
					if (UnityEngine.Input.GetKeyDown(KeyCode.PageDown))
					{
						base.transform.position += Vector3.down * 4f;
					}
				}
				if (Input.PressMelee() && !IsBusyWorking() && !TimeManager.Instance.IsPaused)
				{
					// Looks for a chair in a 0.75 radius sphere centred 0.1 ahead in the facing
					// direction and 1 unit toward +z. The first chair that can be sat on starts
					// sitOnChairState, and the chair is handed to that new state instance. The
					// break keeps it to one chair.
					foreach (Collider collider in Physics.OverlapSphere(Torso.worldCenterOfMass + Vector3.right * FacingDirection * 0.1f + Vector3.forward * 1f, 0.75f, LayerMasks.Default))
					{
						OfficeChair chair = collider.GetComponentInParent<OfficeChair>();
						if (chair != null && chair.CanBeSatOn())
						{
							Debug.Log("Try sit on chair! " + base.name);
							PlayMovementState(sitOnChairState, true);
							_currentMovementState.SetChair(this, chair);
							break;
						}
					}
				}
				// While on a ladder, holding up probes 0.6 above the centre of mass and holding
				// down probes 0.3 below. Only the upward probe may also knock enemies that are
				// standing.
				if (IsClimbingLadder())
				{
					if (Input.HoldingUp())
					{
						TryDislodgeClimbingEnemies(Torso.worldCenterOfMass.PlusY(0.6f), true);
					}
					else if (Input.HoldingDown())
					{
						TryDislodgeClimbingEnemies(Torso.worldCenterOfMass.PlusY(-0.3f), false);
					}
				}
				// Applies while running or jumping in the upper half of the current 4-unit floor
				// band. Example: floor 3 means y above 14. An enemy within 0.4 that is alive, more
				// than 0.5 lower and upright (torso up.y > 0.3) is made confused upward.
				if ((IsRunning() || IsJumping()) && Torso.worldCenterOfMass.y > Floor * 4 + 2)
				{
					Unit nearbyEnemy = UnitManager.Instance.GetNearbyEnemy(_unit, 0.4f, false);
					if (nearbyEnemy != null && nearbyEnemy.Health.IsAlive && nearbyEnemy.Position.y < Torso.worldCenterOfMass.y - 0.5f && nearbyEnemy.Movement.Torso.transform.up.y > 0.3f)
					{
						nearbyEnemy.Movement.BecomeConfusedUpward();
					}
				}
			}
			else if (!IsStunned && _ai != null && _ai.enabled && CurrentMovementState != null && CurrentMovementState.canThinkDuring)
			{
				_ai.RunUpdate();
			}
			// The 0.05 s grace period keeps CurrentlyPerformingMoveOrMoveIndex pointing at the
			// move just started, for its first few frames and while it holds full control.
			if (_stillPerformingMove && _currentMovementStateTimer > 0.05f && (_currentMovementState == null || !_currentMovementState.takeFullControl))
			{
				_stillPerformingMove = false;
			}
		}
	}

	/// <summary>
	/// Only the first collider found (radius 1.8 at z 0.5, mask 524288) is checked. It is collected
	/// when its horizontal distance is within its CollectRange and it either collects immediately
	/// or melee is being held.
	/// </summary>
	private void TryCollectCollectibles()
	{
		if (!this.Health.IsAlive)
		{
			return;
		}
		Collider[] colliders = Physics.OverlapSphere(this.Torso.worldCenterOfMass.WithZ(0.5f), 1.8f, 524288);
		if (colliders.Length != 0)
		{
			ICollectible collectible = colliders[0].GetComponentInParent<ICollectible>();
			if (collectible != null && collectible.CollectRange() > Mathf.Abs(Torso.worldCenterOfMass.x - colliders[0].transform.position.x) && (collectible.ImmediatelyCollect() || Input.HoldingMelee()))
			{
				collectible.Collect(this);
			}
		}
	}

	/// <summary>
	/// Jumps from the ground, or for a hero from an enemy or over an obstacle. The final `|` is not
	/// short-circuited, so the hero checks run even on the ground. Since `||` stops at
	/// TryJumpOffEnemies, TryJumpOverObject runs only when that one fails, and grappleOver comes
	/// from whichever check ran last.
	/// </summary>
	public void TryJump()
	{
		bool touchingGround = IsTouchingGround();
		bool grappleOver = false;
		if (((this.Unit.Faction == FactionType.Hero && TryJumpOffEnemies(touchingGround, out grappleOver)) || (this.Unit.Faction == FactionType.Hero && TryJumpOverObject(out grappleOver))) | touchingGround)
		{
			this._lastJumpTime = Time.time;
			// Downward speed is cleared before _jumpSpeed is added, so a falling jump still gets
			// the full boost. Upward speed is kept. Example: falling at -6 gives +20, rising at 3
			// gives 23.
			if (this._rigidbody.velocity.y < 0f)
			{
				this._rigidbody.velocity = this._rigidbody.velocity.WithY(0f);
			}
			this._rigidbody.velocity = this._rigidbody.velocity.PlusY(this._jumpSpeed);
			this._jumpSound.Play(this.Torso.worldCenterOfMass);
			if (grappleOver)
			{
				this.PlayMovementState(this.climbLedgeState, true, -1);
			}
			else
			{
				this.PlayMovementState(this.jumpUpState, true, -1);
			}
			// Removes any AddForceForTime and AddTorqueForTime components still on either leg as
			// the jump state begins.
			AddForceForTime addForceForTime = this._leftLeg.GetComponent<AddForceForTime>();
			if (addForceForTime != null)
			{
				UnityEngine.Object.Destroy(addForceForTime);
			}
			addForceForTime = this._rightLeg.GetComponent<AddForceForTime>();
			if (addForceForTime != null)
			{
				UnityEngine.Object.Destroy(addForceForTime);
			}
			AddTorqueForTime addTorqueForTime = this._leftLeg.GetComponent<AddTorqueForTime>();
			if (addTorqueForTime != null)
			{
				UnityEngine.Object.Destroy(addTorqueForTime);
			}
			addTorqueForTime = this._rightLeg.GetComponent<AddTorqueForTime>();
			if (addTorqueForTime != null)
			{
				UnityEngine.Object.Destroy(addTorqueForTime);
			}
		}
	}

	public bool TryJumpOverObject(out bool grappleOverObject)
	{
		// Holding both left and right sums to zero, so no direction is tested and the method
		// returns false.
		Vector3 direction = ((!this.Input.HoldingLeft()) ? Vector3.zero : Vector3.left) + ((!this.Input.HoldingRight()) ? Vector3.zero : Vector3.right);
		// Needs something within 1 unit ahead at torso height (Ground or Default layers) and
		// nothing within 1.7 units ahead 1.1 units higher, which means an obstacle low enough to
		// climb over.
		if (direction.x != 0f && Physics.Raycast(new Ray(this.Torso.worldCenterOfMass, direction), 1f, LayerMasks.Ground | LayerMasks.Default) && !Physics.Raycast(new Ray(this.Torso.worldCenterOfMass + Vector3.up * 1.1f, direction), 1.7f, LayerMasks.Ground | LayerMasks.Default))
		{
			Debug.Log("Grapple over car");
			grappleOverObject = true;
			return true;
		}
		grappleOverObject = false;
		return false;
	}

	public bool TryJumpOffEnemies(bool isTouchingGround, out bool grappleOverEnemy)
	{
		bool jumpedOffEnemy = false;
		grappleOverEnemy = false;
		// Only when airborne: characters overlapping a 0.5 sphere at the feet midpoint (flattened
		// to z 0) count as stepped on. Each one takes a single zero-amount Force hit, pushed 3
		// down and 1 in the facing direction. The list keeps a character with several colliders
		// from being pushed more than once.
		if (!isTouchingGround)
		{
			Vector3 feetPosition = (this._leftFootEnd.position + this._rightFootEnd.position).WithZ(0f) / 2f;
			Collider[] colliders = Physics.OverlapSphere(feetPosition, 0.5f, 1024);
			List<CharacterMovement> kickedEnemies = new List<CharacterMovement>();
			foreach (Collider collider in colliders)
			{
				CharacterMovement enemy = collider.GetComponentInParent<CharacterMovement>();
				if (enemy != null)
				{
					jumpedOffEnemy = true;
					if (!kickedEnemies.Contains(enemy))
					{
						kickedEnemies.Add(enemy);
						enemy.Health.TakeDamage(new Damage(this._unit, 0f, DamageType.Force, collider.GetComponentInParent<Rigidbody>(), feetPosition, this.FacingDirection * Vector3.right * 1f - Vector3.up * 3f, this._leftLeg, 2f, null));
					}
					// A stepped-on head whose body is still fairly upright (torso up.y > 0.2)
					// makes that enemy confused upward. This is checked per collider, not per
					// character.
					if (collider.GetComponentInParent<Rigidbody>() == enemy.Head && enemy.Torso.transform.up.y > 0.2f)
					{
						enemy.BecomeConfusedUpward();
					}
				}
			}
		}
		// With nothing underfoot, including every grounded call, it looks for a character up to
		// 1.5 ahead (radius 0.3) with clear space 1.4 higher. If found, the jump becomes a grapple
		// over that enemy.
		if (!jumpedOffEnemy)
		{
			Vector3 direction = ((!this.Input.HoldingLeft()) ? Vector3.zero : Vector3.left) + ((!this.Input.HoldingRight()) ? Vector3.zero : Vector3.right);
			RaycastHit raycastHit;
			if (direction.x != 0f && Physics.SphereCast(new Ray(this.Torso.worldCenterOfMass, direction), 0.3f, out raycastHit, 1.5f, 1024) && !Physics.SphereCast(new Ray(this.Torso.worldCenterOfMass + Vector3.up * 1.4f, direction), 0.3f, 1.4f, 1024))
			{
				CharacterMovement enemy = raycastHit.collider.GetComponentInParent<CharacterMovement>();
				if (enemy != null)
				{
					grappleOverEnemy = true;
					return true;
				}
			}
		}
		return jumpedOffEnemy;
	}

	/// <summary>
	/// Left wins when both directions are held. With neither held, the previous direction is kept.
	/// </summary>
	public void CalculateFacingDirection()
	{
		if (this._input.HoldingLeft())
		{
			this._facingDirection = -1;
			return;
		}
		if (this._input.HoldingRight())
		{
			this._facingDirection = 1;
		}
	}

	/// <summary>
	/// Floors are 4 units tall and counted from y = 0. Example: a centre of mass at 9.5 is floor 2,
	/// and one at -0.1 is floor -1.
	/// </summary>
	public void CalculateFloor()
	{
		this._floor = Mathf.FloorToInt(this.Torso.worldCenterOfMass.y / 4f);
	}

	/// <summary>
	/// Same formula, but based on the torso transform's position instead of its centre of mass.
	/// </summary>
	public void ForceCalculateFloor()
	{
		this._floor = Mathf.FloorToInt(this.Torso.transform.position.y / 4f);
	}

	public void ForceFacingDirection(int facing)
	{
		this._facingDirection = facing;
	}

	/// <summary>
	/// Time.deltaTime inside FixedUpdate is the fixed step, so the state timer counts physics time.
	/// States are chosen in Update but run here.
	/// </summary>
	private void FixedUpdate()
	{
		if (this._currentMovementState != null)
		{
			this._currentMovementStateTimer += Time.deltaTime;
			this._currentMovementState.RunState(this, this._input, this._physics, this._currentMovementStateTimer);
		}
	}

	/// <summary>
	/// Switches state when there is none, or when the new prefab differs (or the current state
	/// allows restarting itself) and the current state can be interrupted or the switch is forced.
	/// Forcing never overrides the same-prefab rule. On success the old state exits with its timer,
	/// a fresh instance is entered, the combo index is set if non-negative, and the timer is reset.
	/// </summary>
	public bool PlayMovementState(CharacterMovementState movementState, bool forceInterrupt = false, int comboIndex = -1)
	{
		if (this._currentMovementState == null || ((movementState != this._currentMovementState.prefab || this._currentMovementState.canInterruptWithSameState) && this._currentMovementState.canInterrupt | forceInterrupt))
		{
			if (this._currentMovementState != null)
			{
				this._currentMovementState.ExitState(this, this._input, this._physics, this._currentMovementStateTimer);
			}
			this._currentMovementState = movementState.CreateInstanceFromPrefab(this);
			if (this._currentMovementState == null)
			{
				Debug.LogError(base.name + " tried to play a null movement state ");
			}
			this._currentMovementState.EnterState(this, this._input, this._physics);
			if (comboIndex >= 0)
			{
				this._currentMovementState.SetComboIndex(comboIndex);
			}
			this._currentMovementStateTimer = 0f;
			return true;
		}
		// On refusal the current instance and its timer are left untouched. Callers such as
		// CalculateState and StartPanicking use this false to skip their follow-up steps.
		return false;
	}

	/// <summary>
	/// Needs an active state, which is exited and cleared. A queued state, set by
	/// ClumsyMissedEnemyAttack, is then played forced. Without one, a hero first gets
	/// TryAutoAttack, whose false result still lets CalculateState run. Everyone else goes straight
	/// to CalculateState.
	/// </summary>
	public void ExitState()
	{
		this._currentMovementState.ExitState(this, this._input, this._physics, this._currentMovementStateTimer);
		this._currentMovementState = null;
		if (this._nextQueuedState != null || this._unit.Faction != FactionType.Hero || !this.TryAutoAttack())
		{
			if (this._nextQueuedState != null)
			{
				this.PlayMovementState(this._nextQueuedState, true, -1);
				this._nextQueuedState = null;
				return;
			}
			this.CalculateState();
		}
	}

	public void SetMoveListIndexTo(int index)
	{
		this._moveListIndex = index;
	}

	/// <summary>
	/// _moveListIndex grows without a bound and is wrapped at each use. Example: four moves and
	/// index 10 gives slot 2. The move list must not be empty.
	/// </summary>
	public int GetCurrentMoveListIndex()
	{
		return this._moveListIndex % UpgradeManager.Instance.movesList.Count;
	}

	/// <summary>
	/// Attacks again when the current combo slot is marked autoPlayInCombo. Every path returns
	/// false.
	/// </summary>
	private bool TryAutoAttack()
	{
		if (this._unit.Faction == FactionType.Hero && UpgradeManager.HasInstance && UpgradeManager.Instance.movesList[this._moveListIndex % UpgradeManager.Instance.movesList.Count].autoPlayInCombo)
		{
			this.TryAttack(true);
		}
		return false;
	}

	/// <summary>
	/// Priority order: mounting a ladder, then airborne states, then grounded run, idle or land. A
	/// dead character with no state gets the death state instead.
	/// </summary>
	private void CalculateState()
	{
		if (this._health.IsAlive)
		{
			// Climbing up needs more than 0.1 s since the last jump and an upward speed below 60%
			// of RunSpeed (6 at the default 10). The ladder probe sits 1 unit along the torso's
			// local up axis, at z 0.6.
			if (this.Input.HoldingUp() && Time.time - this._lastJumpTime > 0.1f && this.Torso.velocity.y < this.RunSpeed * 0.6f)
			{
				Collider[] ladderColliders = Physics.OverlapSphere(this.Torso.transform.TransformPoint(Vector3.up * 1f).WithZ(0.6f), 0.2f, 16384);
				if (ladderColliders.Length != 0)
				{
					Ladder ladder = ladderColliders[0].GetComponentInParent<Ladder>();
					// The method returns after a ladder is found even if PlayMovementState
					// refuses. The ladder is only handed over when the climb state really started.
					if (ladder != null && (this._currentMovementState == null || this._currentMovementState.prefab != this.climbLadderState))
					{
						if (this.PlayMovementState(this.climbLadderState, false, -1))
						{
							this._currentMovementState.SetLadder(this, ladder);
						}
						return;
					}
				}
			}
			else if (this.Input.HoldingDown() && this.IsInAir(1.5f, 0f))
			{
				Collider[] ladderColliders = Physics.OverlapSphere(this.Torso.worldCenterOfMass.WithZ(0.6f) - Vector3.up * 1.4f, 0.3f, 16384);
				if (ladderColliders.Length != 0 && this.IsOverLadder(-0.4f))
				{
					Ladder ladder = ladderColliders[0].GetComponentInParent<Ladder>();
					if (ladder != null && (this._currentMovementState == null || this._currentMovementState.prefab != this.climbLadderState))
					{
						if (this.PlayMovementState(this.climbLadderState, false, -1))
						{
							this._currentMovementState.SetLadder(this, ladder);
						}
						return;
					}
				}
			}
			// Counts as airborne when rising faster than 5 or when nothing lies within 1.2 below.
			// Heroes without gravity go to air swimming. Rising faster than 0.5 gives jump up.
			// Otherwise jump down is used, or its forward variant when moving in the held
			// direction faster than 30% of _movementSpeed (3 at the default).
			if (this._rigidbody.velocity.y > 5f || this.IsInAir(1.2f, 0f))
			{
				if (this.Unit.Faction == FactionType.Hero && !this.Torso.useGravity)
				{
					this.PlayMovementState(this.airSwimmingState, false, -1);
				}
				else if (this._rigidbody.velocity.y > 0.5f)
				{
					this.PlayMovementState(this.jumpUpState, false, -1);
				}
				else if (this.jumpDownState != null)
				{
					if (this.jumpDownForwardState != null && this.Input.HoldingRight() && this.Torso.velocity.x > this._movementSpeed * 0.3f)
					{
						this.PlayMovementState(this.jumpDownForwardState, false, -1);
					}
					else if (this.jumpDownForwardState != null && this.Input.HoldingLeft() && this.Torso.velocity.x < -this._movementSpeed * 0.3f)
					{
						this.PlayMovementState(this.jumpDownForwardState, false, -1);
					}
					else
					{
						this.PlayMovementState(this.jumpDownState, false, -1);
					}
				}
				// Air time adds up frame time. The grounded branch reads it to choose a roll or a
				// landing, then clears it.
				this._timeInAir += Time.deltaTime;
				return;
			}
			// Reaching this line means ground within 1.2 and no fast rise. Grounded handling runs
			// when ground is within 0.7, when falling faster than 10, or when there is no state.
			// Between 0.7 and 1.2 with a slow fall the current state is kept.
			if (!this.IsInAir(0.7f, 0f) || (this._rigidbody.velocity.y < -10f && !this.IsInAir(1.2f, 0f)) || this._currentMovementState == null)
			{
				if (this._input.HoldingLeft() || this._input.HoldingRight())
				{
					// A roll needs more than 0.3 s in the air and a downward speed above 20 while
					// a direction is held. Once rolling, nothing in this branch replaces it.
					if (this._timeInAir > 0.3f && this._rigidbody.velocity.y < -20f && this.rollForwardState != null)
					{
						this.PlayMovementState(this.rollForwardState, false, -1);
					}
					else if (this._currentMovementState == null || this._currentMovementState.prefab != this.rollForwardState)
					{
						// Turns around when the facing direction disagrees with the sign of the
						// torso's forward x. This check comes before the injured run, stun and
						// ninja run.
						if (this.turnAroundState != null && this._facingDirection != (int)Mathf.Sign(this._rigidbody.transform.forward.x))
						{
							this.PlayMovementState(this.turnAroundState, false, -1);
						}
						else if (this.runInjuredState != null && this.Health.NormalizedHealth <= 0.5f)
						{
							this.PlayMovementState(this.runInjuredState, false, -1);
						}
						else if (this.IsStunned)
						{
							this.PlayMovementState(this.idleStateStunned, false, -1);
						}
						else if (this._unit.Faction == FactionType.Hero && PassiveManager.HasInstance && PassiveManager.Instance.HasNinjaRun())
						{
							this.PlayMovementState(this.runNinjaState, false, -1);
						}
						else
						{
							this.PlayMovementState(this.runState, false, -1);
						}
					}
				}
				else
				{
					// _landImpactTime counts down only here. A landing after more than 0.3 s in
					// the air sets it to 0.43, so land is requested for about 0.43 s before idle.
					// Its initial -2 means idle from the start.
					this._landImpactTime -= Time.deltaTime;
					if (this._timeInAir > 0.3f)
					{
						this._landImpactTime = 0.43f;
					}
					if (this._landImpactTime <= 0f)
					{
						// While turning, turnAroundState is requested again. PlayMovementState
						// refuses the same prefab unless restarting is allowed, so the turn is not
						// cut short by idle.
						if (this._currentMovementState == null || this._currentMovementState.prefab != this.turnAroundState)
						{
							if (!this.IsStunned)
							{
								if (this.idleInjuredState != null && this.Health.NormalizedHealth < 0.41f)
								{
									this.PlayMovementState(this.idleInjuredState, false, -1);
								}
								else
								{
									this.PlayMovementState(this.idleState, false, -1);
								}
							}
							else
							{
								this.PlayMovementState(this.idleStateStunned, false, -1);
							}
						}
						else
						{
							this.PlayMovementState(this.turnAroundState, false, -1);
						}
					}
					else
					{
						// With the clumsy passive, enemies slip instead of landing. _lessClumsy
						// enemies are limited to one slip per _lessClumsyDelay seconds, 4 by
						// default.
						if (this.Unit.Faction != FactionType.Hero && PassiveManager.HasInstance && PassiveManager.Instance.EnemiesAreClumsy() && (!this._lessClumsy || Time.time - this._lastClumsyTime > this._lessClumsyDelay))
						{
							this._lastClumsyTime = Time.time;
							this.ClumsyMissedEnemyAttack(true);
						}
						else
						{
							this.PlayMovementState(this.landState, false, -1);
						}
					}
				}
				this._timeInAir = 0f;
				return;
			}
		}
		else if (!this.Health.IsAlive && this._currentMovementState == null)
		{
			this.PlayMovementState(this.deathState, false, -1);
			this._maintainHeight.enabled = false;
			this._holdUpright.enabled = false;
			this._rigidbody.constraints = RigidbodyConstraints.None;
			this._physics.SetFacingForceM(0f);
		}
	}

	public bool IsInAir(float torsoHeightFromGround, float xOffset = 0f)
	{
		// Enemies test against LayerMasks.Ground and heroes against 1280. Layer 32768 is added
		// only when down, jump and up are all released.
		int groundMask = ((this._unit.Faction != FactionType.Hero) ? LayerMasks.Ground : 1280);
		int layerMask = ((this._input.HoldingDown() || this._input.HoldingJump() || this._input.HoldingUp()) ? groundMask : (groundMask | 32768));
		// The 0.2 radius cast starts 0.2 above the centre of mass, and its length adds that 0.2
		// back. Example: height 1.2 with no _extraHeight casts 1.4 and reaches 1.2 below the
		// centre of mass.
		return !Physics.SphereCast(new Ray(this._rigidbody.worldCenterOfMass + Vector3.right * xOffset + Vector3.up * 0.2f, Vector3.down), 0.2f, torsoHeightFromGround + this._extraHeight + 0.2f, layerMask);
	}

	/// <summary>
	/// Uses the same mask rule with a wider 0.6 cast from a z-flattened start, reaching down 100
	/// units. The hit distance is measured from 0.2 above the centre of mass, and a miss gives
	/// 10000.
	/// </summary>
	public float GetHeightOffGround(float xOffset = 0f)
	{
		int groundMask = ((this._unit.Faction != FactionType.Hero) ? LayerMasks.Ground : 1280);
		int layerMask = ((this._input.HoldingDown() || this._input.HoldingJump() || this._input.HoldingUp()) ? groundMask : (groundMask | 32768));
		RaycastHit raycastHit;
		if (Physics.SphereCast(new Ray(this._rigidbody.worldCenterOfMass.WithZ(0f) + Vector3.right * xOffset + Vector3.up * 0.2f, Vector3.down), 0.6f, out raycastHit, 100f, layerMask))
		{
			return raycastHit.distance;
		}
		return 10000f;
	}

	public bool IsNearWall(Vector3 direction, float verticalOffset, float distance)
	{
		return Physics.SphereCast(new Ray(this._rigidbody.worldCenterOfMass + Vector3.up * verticalOffset, direction), 0.2f, distance, LayerMasks.Ground);
	}

	/// <summary>
	/// Besides answering, it records the first ladder collider found in _currentLadderCollider.
	/// </summary>
	private bool IsOverLadder(float yOffset = 0f)
	{
		Collider[] ladderColliders = Physics.OverlapSphere(this._rigidbody.worldCenterOfMass + Vector3.up * yOffset, 0.2f, 16384);
		if (ladderColliders.Length != 0)
		{
			this._currentLadderCollider = ladderColliders[0];
			return true;
		}
		return false;
	}

	private bool NoLadderBelow()
	{
		return Physics.OverlapSphere(this._rigidbody.worldCenterOfMass - Vector3.up * 1.2f, 0.2f, 16384).Length == 0;
	}

	private bool NoLadderAbove()
	{
		return Physics.OverlapSphere(this._rigidbody.worldCenterOfMass + Vector3.up * 1.3f, 0.2f, 16384).Length == 0;
	}

	public bool IsJumpingUp()
	{
		return this._currentMovementState != null && this._currentMovementState.prefab == this.jumpUpState;
	}

	public bool IsJumping()
	{
		return this._currentMovementState != null && (this._currentMovementState.prefab == this.jumpUpState || this._currentMovementState.prefab == this.jumpDownState);
	}

	public bool IsAirSwimming()
	{
		return this._currentMovementState != null && this._currentMovementState.prefab == this.airSwimmingState;
	}

	public bool IsClimbingLadder()
	{
		return this._currentMovementState != null && this._currentMovementState.prefab == this.climbLadderState;
	}

	public bool IsRunning()
	{
		return this._currentMovementState != null && (this._currentMovementState.prefab == this.runState || this._currentMovementState.prefab == this.runInjuredState || this._currentMovementState.prefab == this.runNinjaState);
	}

	public bool IsIdle()
	{
		return this._currentMovementState != null && (this._currentMovementState.prefab == this.idleState || this._currentMovementState.prefab == this.idleStateStunned || this._currentMovementState.prefab == this.idleInjuredState);
	}

	/// <summary>
	/// A working state counts as busy only after 0.4 s, so jump and melee input still work just
	/// after it starts.
	/// </summary>
	public bool IsBusyWorking()
	{
		return this._currentMovementState != null && this._currentMovementState.IsWorking() && this._currentMovementStateTimer > 0.4f;
	}

	public bool HasUpwardVelocity(float amount)
	{
		return this._rigidbody.velocity.y >= amount;
	}

	/// <summary>
	/// Two casts of the same length (0.7 plus _extraHeight, mask 33024), one thin and one 0.5 wide.
	/// A hit from either counts as ground.
	/// </summary>
	public bool IsTouchingGround()
	{
		return Physics.SphereCast(new Ray(this._rigidbody.worldCenterOfMass, Vector3.down), 0.01f, 0.7f + this._extraHeight, 33024) || Physics.SphereCast(new Ray(this._rigidbody.worldCenterOfMass, Vector3.down), 0.5f, 0.7f + this._extraHeight, 33024);
	}

	/// <summary>
	/// Applies a torque of -2 about Z for 0.3 s, with the sign flipped by the torso's horizontal
	/// velocity. It plays the headache fall when already in headacheState and overwrites the stun
	/// with 0.7 s.
	/// </summary>
	public void TumbleFromStanding()
	{
		this.AddTorque(-2f * Mathf.Sign(this.Torso.velocity.x), SnapAxis.Z, 0.3f);
		if (this._currentMovementState.prefab != this.headacheState)
		{
			this.PlayMovementState(this.fallOverState, true, -1);
		}
		else
		{
			this.PlayMovementState(this.fallOverHeadacheState, true, -1);
		}
		this._stunTime = 0.7f;
	}

	public void Hurt(Damage damage, bool mustStun)
	{
		// The base stun is set, not added, to _stunOnDamageTaken. It is skipped during stun
		// invulnerability, while a damager is active for characters that can't be stunned while
		// attacking, and for resistant characters whose accumulated stun is at least half of it
		// (0.15 at the default 0.3).
		if (this._stunInvulnerabilityTime <= 0f && (!this._resistMultipleStunnings || this._totalStunTime < this._stunOnDamageTaken * 0.5f) && (!this._cannotBeStunnedWhileAttacking || !this.IsAnyDamagerActive()))
		{
			this._stunTime = this._stunOnDamageTaken;
		}
		// A slap is treated as a forced stun unless a living resistant character has already built
		// up enough stun.
		if (damage.damageType == DamageType.Slap && (!this._health.IsAlive || !this._resistMultipleStunnings || this._totalStunTime < this._stunOnDamageTaken * 0.5f))
		{
			mustStun = true;
		}
		bool playedHurtSound = false;
		if (this.Health.IsAlive)
		{
			// Grabs are dropped only when stun invulnerability is below 0.5. ReleaseGrab without
			// force still keeps any grab that can't be broken.
			if (this._stunInvulnerabilityTime < 0.5f)
			{
				this.ReleaseGrab(false);
			}
			// The groin test uses the nearer of two points: the damage point, or a point 0.2 along
			// the damaging rigidbody's local down axis.
			Vector3 groinDiff = this.Torso.worldCenterOfMass - damage.damagePoint;
			float groinDistance = groinDiff.magnitude;
			if (damage.damagingRigidbody != null)
			{
				Vector3 damagerDiff = this.Torso.worldCenterOfMass - damage.damagingRigidbody.transform.TransformPoint(-Vector3.up * 0.2f);
				float damagerDistance = damagerDiff.magnitude;
				if (damagerDistance < groinDistance)
				{
					groinDistance = damagerDistance;
					groinDiff = damagerDiff;
				}
			}
			// Reactions are tried in order: groin, enemy head, forced stun, electric, an
			// electrocution already running, then stagger. Only the first match applies. A groin
			// hit adds 1 s plus the passive's extra pain, unless a resistant character is still
			// stunned.
			if (this.IsGroinHit(damage, groinDiff, groinDistance))
			{
				this.PlayMovementState(this.groinPainState, true, -1);
				if (PassiveManager.HasInstance && (!this._resistMultipleStunnings || this._stunTime <= 0f))
				{
					this._stunTime += 1f + PassiveManager.Instance.ExtraGroinPain();
					PassiveManager.Instance.GroinVampirePassive();
				}
				this._ballsSound.PlaySound(damage.damageVelocity.magnitude * 1.4f);
				playedHurtSound = true;
				if (this.Unit.Faction == FactionType.Enemy)
				{
					this.DisableDamagers();
				}
			}
			else if (!mustStun && this._unit.Faction == FactionType.Enemy && damage.damageType != DamageType.Slap && damage.damageType != DamageType.Electric && this._stunInvulnerabilityTime < 1.5f && damage.damagedRigidbody == this.Head)
			{
				if (Mathf.Abs(damage.damageVelocity.x) > 2f)
				{
					this.PlayMovementState(this.staggeredHeadHurt, true, -1);
				}
				else
				{
					this.PlayMovementState(this.headHurtState, true, -1);
				}
				this._stunTime += 1f;
				this._headSound.PlaySound(damage.damageVelocity.magnitude);
				playedHurtSound = true;
				if (this.Unit.Faction == FactionType.Enemy)
				{
					this.DisableDamagers();
				}
				if (this.AI != null)
				{
					this.AI.Hurt();
				}
			}
			else if (mustStun && this._stunInvulnerabilityTime < 1.5f && damage.damageType != DamageType.Electric)
			{
				// Slaps spin the body. In the air they use the stunned state with a torque of 20.
				// A special slap gets the parade. Any other slap uses the slap spin with a torque
				// of 30. Each adds 0.3 s of stun and records the stagger time.
				if (damage.damageType == DamageType.Slap)
				{
					if (this.IsInAir(1f, 0f))
					{
						this.PlayMovementState(this.stunnedState, true, -1);
						AddTorqueForTime.AddTorque(this.Torso.gameObject, SnapAxis.Y, 20f, 0.4f, 0f);
						AddTorqueForTime.AddTorque(this.Head.gameObject, SnapAxis.Y, 10f, 0.4f, 0f);
					}
					else if (damage.data != null && damage.data.special)
					{
						this.PlaySlapParade(damage);
					}
					else
					{
						this.PlayMovementState(this.slapSpin, true, -1);
						AddTorqueForTime.AddTorque(this.Torso.gameObject, SnapAxis.Y, 30f, 0.4f, 0f);
						AddTorqueForTime.AddTorque(this.Head.gameObject, SnapAxis.Y, 10f, 0.4f, 0f);
					}
					this._lastStaggeredTime = Time.time;
					this._stunTime += 0.3f;
				}
				else if (damage.damageType == DamageType.Panic || damage.damageType == DamageType.Force)
				{
					// Panic and Force reactions add 0.4 s of stun. Other forced stuns rely only on
					// the base stun set above.
					this.PlayMovementState(this.tumblePanic, true, -1);
					this._stunTime += 0.4f;
				}
				else
				{
					this.PlayMovementState(this.stunnedState, true, -1);
				}
				if (this.Unit.Faction == FactionType.Enemy)
				{
					this.DisableDamagers();
				}
				if (this.AI != null)
				{
					this.AI.Hurt();
				}
			}
			else if (damage.damageType == DamageType.Electric)
			{
				this.PlayMovementState(this.electrocuteState, true, -1);
				// The electric data is kept so that ReleaseElectricity can apply its damage later,
				// not now.
				this._electricDamage = damage.data;
				if (this.Unit.Faction == FactionType.Enemy)
				{
					this.DisableDamagers();
				}
			}
			else if (this.CurrentMovementState.prefab == this.electrocuteState)
			{
				this._currentMovementStateTimer = 0f;
			}
			else
			{
				// Upward knock of 4 or more tumbles the character, anything less staggers it. When
				// staggering is blocked, the knock loses its vertical part and a third of its x.
				// Example: (5, 3, 0) becomes (3.3, 0, 0), which is what Knock receives below.
				if (this._stunInvulnerabilityTime <= 0f && (!this._resistMultipleStaggerings || Time.time - this._lastStaggeredTime > 2f) && (!this._cannotBeStunnedWhileAttacking || !this.IsAnyDamagerActive()))
				{
					if (damage.damageVelocity.y >= 4f)
					{
						this.PlayMovementState(this.tumblingState, true, -1);
					}
					else
					{
						this.PlayMovementState(this.staggeredState, true, -1);
					}
					if (this.Unit.Faction == FactionType.Enemy)
					{
						this.DisableDamagers();
					}
				}
				else
				{
					damage.damageVelocity = damage.damageVelocity.WithY(0f);
					damage.damageVelocity.x *= 0.66f;
				}
				if (this.AI != null && damage.damageAmount > 0f)
				{
					this.AI.Hurt();
				}
				// The stagger time is updated even when the stagger was suppressed. With
				// _resistMultipleStaggerings, hits less than 2 s apart keep blocking it.
				this._lastStaggeredTime = Time.time;
			}
		}
		// The hit body part plays its own sound only when no groin or head sound has played.
		if (!playedHurtSound && damage.damagedRigidbody != null)
		{
			BodyPartSound bodyPartSound = damage.damagedRigidbody.GetComponent<BodyPartSound>();
			if (bodyPartSound != null)
			{
				bodyPartSound.PlaySound(damage.damageVelocity.magnitude);
			}
		}
		// Knocks every body part for all types except None, Panic and OutOfBounds. An airborne
		// panicked character instead gets a -30 torque about X for 0.34 s.
		if (damage.damageType != DamageType.None && damage.damageType != DamageType.Panic && damage.damageType != DamageType.OutOfBounds)
		{
			this.Knock(damage.damageVelocity, damage.damagePoint, damage.explosionForce);
			return;
		}
		if ((damage.damageType == DamageType.Panic || damage.damageType == DamageType.Force) && !this.IsTouchingGround())
		{
			AddTorqueForTime.AddTorque(this.Torso.gameObject, SnapAxis.X, -30f, 0.34f, 0f);
		}
	}

	private void DisableDamagers()
	{
		this._rightFistDamager.Disable();
		this._leftFistDamager.Disable();
		this._leftFootDamager.Disable();
		this._rightFootDamager.Disable();
		this._headDamager.Disable();
	}

	/// <summary>
	/// Faces along the horizontal knock, joins the Neutral faction for 0.4 s, spins the torso hard
	/// about Y, and locks torso height for 0.2 s.
	/// </summary>
	private void PlaySlapParade(Damage damage)
	{
		this.ForceFacingDirection((int)Mathf.Sign(damage.damageVelocity.x));
		this._unit.AssignNewFaction(FactionType.Neutral, 0.4f);
		this.PlayMovementState(this.slapParade, true, -1);
		AddTorqueForTime.AddTorque(this.Torso.gameObject, SnapAxis.Y, 45f, 0.4f, 0f);
		AddTorqueForTime.AddTorque(this.Head.gameObject, SnapAxis.Y, 10f, 0.4f, 0f);
		this.LockTorsoHeight.LockForTime(0.2f);
	}

	public void Die(Damage damage)
	{
		// _deathTime is set only on the first death state, so a repeated Die doesn't restart the
		// corpse timers that Update uses.
		if (this._currentMovementState.prefab != this.deathState)
		{
			this._deathTime = Time.time;
		}
		this.ReleaseGrab(false);
		this._maintainHeight.enabled = false;
		this._holdUpright.enabled = false;
		if (this._releaseZConstraintsOnDeath)
		{
			this._rigidbody.constraints = RigidbodyConstraints.None;
		}
		// A special slap that kills on the ground plays the parade and adds 0.35 s of stun.
		// Otherwise a groin hit under the groin-vampire passive plays groin pain and feeds the
		// passive. Failing both, a corpse with the fart passive uses deathFartState when
		// Random.value exceeds 0.66, about one time in three.
		if (damage.damageType == DamageType.Slap && !this.IsInAir(1.3f, 0f) && damage.data != null && damage.data.special)
		{
			this.PlaySlapParade(damage);
			this._stunTime += 0.35f;
		}
		else
		{
			Vector3 groinDiff = this.Torso.worldCenterOfMass - damage.damagePoint;
			if (!PassiveManager.HasInstance || !PassiveManager.Instance.HasGroinVampirePassive() || !this.IsGroinHit(damage, groinDiff, groinDiff.magnitude))
			{
				if (PassiveManager.Instance.CanCorpsesFart() && this.deathFartState != null && UnityEngine.Random.value > 0.66f)
				{
					this.PlayMovementState(this.deathFartState, true, -1);
				}
				else
				{
					this.PlayMovementState(this.deathState, true, -1);
				}
			}
			else
			{
				this.PlayMovementState(this.groinPainState, true, -1);
				PassiveManager.Instance.GroinVampirePassive();
				this._ballsSound.PlaySound(damage.damageVelocity.magnitude * 1.4f);
			}
		}
		// Enemies lose all damagers and add 0.1 to the ability bar when they die.
		if (this.Unit.Faction == FactionType.Enemy)
		{
			this._rightFistDamager.Disable();
			this._leftFistDamager.Disable();
			this._leftFootDamager.Disable();
			this._rightFootDamager.Disable();
			this._headDamager.Disable();
			SpecialAbilities.Instance.UpdateAbilityBar(0.1f);
		}
		this._characterColors.Fade();
		// Walks backward so that if UnStick removes entries through RemoveStickyBodyPart, the ones
		// not yet visited keep their indices.
		for (int i = this._stickingBodyParts.Count - 1; i >= 0; i--)
		{
			this._stickingBodyParts[i].UnStick();
		}
		if (damage.damageType != DamageType.OutOfBounds)
		{
			this.Knock(damage.damageVelocity, damage.damagePoint, damage.explosionForce);
		}
		if (this.AI != null)
		{
			this.AI.Die();
		}
		this.WeaponVisibility.HideAllWeapons();
	}

	/// <summary>
	/// Enemies only, never for slap or electric, and only below 1.5 s of stun invulnerability.
	/// Either the hit lands within _groinSize (0.36) and nearly level, within 0.036 vertically, or
	/// a melee hit lands within 1.4 times that (0.504), no more than 0.36 below the torso, with
	/// over 30% of its speed going upward.
	/// </summary>
	private bool IsGroinHit(Damage damage, Vector3 groinDiff, float groinDistance)
	{
		return this._unit.Faction == FactionType.Enemy && damage.damageType != DamageType.Slap && damage.damageType != DamageType.Electric && this._stunInvulnerabilityTime < 1.5f && ((groinDistance < this._groinSize && Mathf.Abs(groinDiff.y) < this._groinSize * 0.1f) || (groinDistance < this._groinSize * 1.4f && damage.damageType == DamageType.Melee && groinDiff.y < this._groinSize && damage.damageVelocity.y > damage.damageVelocity.magnitude * 0.3f));
	}

	/// <summary>
	/// Every rigidbody gets the same impulse at fromPosition. It is the force plus a push away from
	/// that point, of explosionForce divided by the distance to the root transform. Example:
	/// explosionForce 13 at distance 2 adds 6.5.
	/// </summary>
	public void Knock(Vector3 force, Vector3 fromPosition, float explosionForce)
	{
		Vector3 offset = base.transform.position - fromPosition;
		float distance = offset.magnitude;
		foreach (Rigidbody rigidbody in this._allRigidbodies)
		{
			rigidbody.AddForceAtPosition(force + offset.normalized * explosionForce / distance, fromPosition, ForceMode.Impulse);
		}
	}

	/// <summary>
	/// Runs as a coroutine. Each frame every rigidbody gets torque × deltaTime as an impulse, so
	/// the total per body is about torque × duration. Frames with zero deltaTime, such as a pause,
	/// neither push nor use up duration.
	/// </summary>
	public void AddTorque(float torque, SnapAxis axis, float duration)
	{
		base.StartCoroutine(this.AddTorqueRoutine(torque, axis, duration));
	}

	private IEnumerator AddTorqueRoutine(float torque, SnapAxis axis, float duration)
	{
		while (duration > 0f)
		{
			if (Time.deltaTime > 0f)
			{
				duration -= Time.deltaTime;
				foreach (Rigidbody rigidbody in this._allRigidbodies)
				{
					rigidbody.AddTorque(((axis == SnapAxis.Z) ? Vector3.forward : ((axis == SnapAxis.X) ? Vector3.right : Vector3.up)) * torque * Time.deltaTime, ForceMode.Impulse);
				}
			}
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}

	/// <summary>
	/// Non-heroes, or any character without an UpgradeManager, play the AI's override attack or
	/// attackState, never forced. The hero branch works as a looping combo over the upgrade move
	/// list.
	/// </summary>
	public void TryAttack(bool forcedInterrupt = false)
	{
		if (this.Unit.Faction != FactionType.Hero || !UpgradeManager.HasInstance)
		{
			CharacterMovementState overriddenAttackState = ((this._ai != null) ? this._ai.GetOverriddenAttackState() : null);
			if (overriddenAttackState != null)
			{
				this.PlayMovementState(overriddenAttackState, false, -1);
				return;
			}
			this.PlayMovementState(this.attackState, false, -1);
			return;
		}
		else
		{
			// The hero interrupts when asked to, when idle of any state, or when the current state
			// doesn't hold full control. Facing is re-read from input only in that case.
			forcedInterrupt = (forcedInterrupt || this._currentMovementState == null || !this._currentMovementState.takeFullControl);
			if (forcedInterrupt)
			{
				this.CalculateFacingDirection();
			}
			// Skips at most one full lap past moves that can't be performed. Example: four moves,
			// index 5, slot 1 has no ammo, so the index moves to 6 and slot 2 is tried. If every
			// slot fails, the index has advanced by the count, back to the same slot, and that
			// slot is attempted anyway.
			for (int i = UpgradeManager.Instance.movesList.Count; i > 0 && !this.CanPerformThisMove(UpgradeManager.Instance.movesList[this._moveListIndex % UpgradeManager.Instance.movesList.Count], this._moveListIndex); i--)
			{
				this._moveListIndex++;
			}
			if (this.PlayMovementState(UpgradeManager.Instance.movesList[this._moveListIndex % UpgradeManager.Instance.movesList.Count], forcedInterrupt, -1))
			{
				// Non-gun moves with limited ammo use one charge when they start. Guns use theirs
				// per shot through TryUseAmmo.
				if (UpgradeManager.Instance.moveAmmo[this._moveListIndex % UpgradeManager.Instance.movesList.Count].maxAmmo > 0 && !UpgradeManager.Instance.moveAmmo[this._moveListIndex % UpgradeManager.Instance.movesList.Count].isGun)
				{
					UpgradeManager.Instance.moveAmmo[this._moveListIndex % UpgradeManager.Instance.movesList.Count].currentAmmo--;
					UpgradeManager.Instance.moveUIList[this._moveListIndex % UpgradeManager.Instance.movesList.Count].UpdateBar();
				}
				// Marks the move as running, stores its wrapped slot on the state, and advances
				// the counter. Slots ahead that have limited but no remaining ammo are then
				// skipped, at most one lap.
				this._stillPerformingMove = true;
				this._currentMovementState.SetComboIndex(this._moveListIndex % UpgradeManager.Instance.movesList.Count);
				this._moveListIndex++;
				for (int j = UpgradeManager.Instance.movesList.Count; j > 0 && UpgradeManager.Instance.moveAmmo[this._moveListIndex % UpgradeManager.Instance.movesList.Count].maxAmmo > 0 && !UpgradeManager.Instance.moveAmmo[this._moveListIndex % UpgradeManager.Instance.movesList.Count].HasAmmo(); j--)
				{
					this._moveListIndex++;
				}
			}
			return;
		}
	}

	/// <summary>
	/// Fails without ammo. Otherwise the first failing condition decides: the move is allowed only
	/// if that condition names an alternateState. A prefab with no conditions is always allowed.
	/// </summary>
	public bool CanPerformThisMove(CharacterMovementState statePrefab, int moveIndex)
	{
		if (!UpgradeManager.Instance.moveAmmo[moveIndex % UpgradeManager.Instance.movesList.Count].HasAmmo())
		{
			return false;
		}
		foreach (MovementStateCondition condition in statePrefab._conditions)
		{
			if (!condition.Evaluate(this))
			{
				return condition.alternateState != null;
			}
		}
		return true;
	}

	public void AddVelocityToAllBodies(Vector3 velocity)
	{
		foreach (Rigidbody rigidbody in this._allRigidbodies)
		{
			rigidbody.velocity += velocity;
		}
	}

	public void StopMovement()
	{
		foreach (Rigidbody rigidbody in this._allRigidbodies)
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Scales every body's linear and angular velocity by (1 - deltaTime). Example: 0.02 removes 2%
	/// per call.
	/// </summary>
	public void SlowMovement(float deltaTime)
	{
		foreach (Rigidbody rigidbody in this._allRigidbodies)
		{
			rigidbody.velocity = rigidbody.velocity * (1f - deltaTime);
			rigidbody.angularVelocity = rigidbody.angularVelocity * (1f - deltaTime);
		}
	}

	/// <summary>
	/// Switching gravity back on during air swimming decides how to fall. More than 1.5 above
	/// ground gives a 0.5 s stun (scaled by _stunTimeM) and a panic tumble. Otherwise the state
	/// just exits.
	/// </summary>
	public void ApplyGravityToAllBodies(bool gravityOn)
	{
		foreach (Rigidbody rigidbody in this._allRigidbodies)
		{
			rigidbody.useGravity = gravityOn;
		}
		if (gravityOn && this.IsAirSwimming())
		{
			Debug.Log("fall from air ");
			if (this.IsInAir(1.5f, 0f))
			{
				Debug.Log("fall from air... is stunned ");
				this.SetStunTime(0.5f);
				this.PlayMovementState(this.tumblePanic, true, -1);
				return;
			}
			this.ExitState();
		}
	}

	public bool HasHandNearGround()
	{
		return Physics.SphereCast(new Ray(this._leftFistEnd.transform.position, Vector3.down), 0.14f, 0.2f, LayerMasks.Ground) || Physics.SphereCast(new Ray(this._rightFistEnd.transform.position, Vector3.down), 0.14f, 0.2f, LayerMasks.Ground);
	}

	public bool AreHandsTouchingGround()
	{
		return Physics.OverlapSphere(this._leftFistEnd.transform.position, 0.3f, LayerMasks.Ground).Length != 0 || Physics.OverlapSphere(this._rightFistEnd.transform.position, 0.3f, LayerMasks.Ground).Length != 0;
	}

	/// <summary>
	/// Passes the raw, unwrapped _moveListIndex to the state, not the slot given by
	/// GetCurrentMoveListIndex.
	/// </summary>
	public void PerformAction(AnimationMessageData data = null)
	{
		if (this._currentMovementState != null)
		{
			this._currentMovementState.PerformAction(this, this._physics, this._moveListIndex, data);
		}
	}

	/// <summary>
	/// Counts a damager as active by its enabled flag. Hurt reads this for characters that can't be
	/// stunned while attacking.
	/// </summary>
	public bool IsAnyDamagerActive()
	{
		return this._leftFistDamager.enabled || this._rightFistDamager.enabled || this._leftFootDamager.enabled || this._rightFootDamager.enabled || this._headDamager.enabled;
	}

	/// <summary>
	/// Each Enable method turns on one damager with the same 0.3 argument.
	/// </summary>
	public void EnableLeftFist()
	{
		this._leftFistDamager.Enable(0.3f);
	}

	public void EnableLeftFoot()
	{
		this._leftFootDamager.Enable(0.3f);
	}

	public void EnableRightFist()
	{
		this._rightFistDamager.Enable(0.3f);
	}

	public void EnableRightFoot()
	{
		this._rightFootDamager.Enable(0.3f);
	}

	public void EnableHeadDamager()
	{
		this._headDamager.Enable(0.3f);
	}

	public void GrabWithBothHands(float time)
	{
		if (this._leftHandGrabber != null)
		{
			this._leftHandGrabber.TryGrab(time);
		}
		if (this._rightHandGrabber != null)
		{
			this._rightHandGrabber.TryGrab(time);
		}
	}

	/// <summary>
	/// Each hand lets go when forced, when its grab can be broken, or when the character is dead.
	/// </summary>
	public void ReleaseGrab(bool forced = false)
	{
		if (this._leftHandGrabber != null && (forced || this._leftHandGrabber.CanBeBroken || !this.Health.IsAlive))
		{
			this._leftHandGrabber.Release();
		}
		if (this._rightHandGrabber != null && (forced || this._rightHandGrabber.CanBeBroken || !this.Health.IsAlive))
		{
			this._rightHandGrabber.Release();
		}
	}

	public void ReleaseTorsoHeightLock()
	{
		this._lockTorsoHeight.Release();
	}

	public void PlaySwishSound()
	{
		if (this._currentMovementState != null && this._currentMovementState.damageData != null)
		{
			this._currentMovementState.damageData.swishSound.Play(this.Torso.transform.position);
		}
	}

	/// <summary>
	/// Acts only when no damage was dealt during the move plus a 0.04 s margin. Heroes wait in
	/// ConsiderEndingComboRoutine. Clumsy enemies queue a slip, which ExitState plays after the
	/// current state ends.
	/// </summary>
	public void ConsiderEndingCombo(float moveDuration)
	{
		if (Time.time - this._lastDamageDealtTime > moveDuration + 0.04f)
		{
			if (this._unit.Faction == FactionType.Hero)
			{
				base.StartCoroutine(this.ConsiderEndingComboRoutine(Time.time - moveDuration));
				return;
			}
			if (PassiveManager.Instance.EnemiesAreClumsy() && (!this._lessClumsy || Time.time - this._lastClumsyTime > this._lessClumsyDelay))
			{
				this._lastClumsyTime = Time.time;
				this.ClumsyMissedEnemyAttack(false);
			}
		}
	}

	public void HasDealtDamageTo(Health health)
	{
		this._lastDamageDealtTime = Time.time;
	}

	public void CameCloseToDealingDamageTo(Health health)
	{
		this._lastNearlyDamageDealtTime = Time.time;
	}

	public void ReleaseControlOnMovementState()
	{
		if (this._currentMovementState != null)
		{
			this._currentMovementState.takeFullControl = false;
		}
	}

	/// <summary>
	/// Slips forward when the head leads the torso in the facing direction, otherwise backward.
	/// Without a forward slip state it falls through to the backward one. The slip is queued for
	/// ExitState unless forcePlayNow is set, and the head is made fragile either way.
	/// </summary>
	public void ClumsyMissedEnemyAttack(bool forcePlayNow = false)
	{
		if (Mathf.Sign(this.Head.worldCenterOfMass.x - this.Torso.worldCenterOfMass.x) == this.FacingDirection && this.slipForwardsState != null)
		{
			if (!forcePlayNow)
			{
				this._nextQueuedState = this.slipForwardsState;
			}
			else
			{
				this.PlayMovementState(this.slipForwardsState, true, -1);
			}
			this.HeadBecomeFragile();
			return;
		}
		if (this.slipBackwardsState != null)
		{
			if (!forcePlayNow)
			{
				this._nextQueuedState = this.slipBackwardsState;
			}
			else
			{
				this.PlayMovementState(this.slipBackwardsState, true, -1);
			}
			this.HeadBecomeFragile();
		}
	}

	/// <summary>
	/// Sets the last-damage time 0.05 s in the future, so both ConsiderEndingCombo and its routine
	/// treat the current move as having hit.
	/// </summary>
	public void ProtectCombo()
	{
		this._lastDamageDealtTime = Time.time + 0.05f;
	}

	/// <summary>
	/// After 0.22 s, if neither a hit nor a near-hit happened since the move began, it checks for
	/// enemies on this floor. With enemies present, the second miss, or the first without the
	/// CanMissOneMove passive, resets the combo count. Climbing a floor clears the miss count in
	/// Update.
	/// </summary>
	private IEnumerator ConsiderEndingComboRoutine(float ifNoDamageFromTime)
	{
		yield return new WaitForSeconds(0.22f);
		if (this._lastDamageDealtTime < ifNoDamageFromTime && this._lastNearlyDamageDealtTime < ifNoDamageFromTime && ComboCounter.HasInstance)
		{
			if (UnitManager.Instance.NumberOfEnemiesOnFloor(this._unit.Floor, 1, FactionType.Hero) > 0)
			{
				this._missedAttacks++;
				if (this._missedAttacks > 1 || !PassiveManager.Instance.CanMissOneMove())
				{
					ComboCounter.Instance.ResetComboCount(this);
					yield break;
				}
			}
			else if (this._moveListIndex <= 0)
			{
				this._moveListIndex = 0;
			}
		}
		yield break;
	}

	public DamageData GetDamageData()
	{
		if (this._currentMovementState != null)
		{
			return this._currentMovementState.damageData;
		}
		return null;
	}

	public void CauseHeadache()
	{
		if (this._health.IsAlive)
		{
			this.PlayMovementState(this.headacheState, true, -1);
		}
	}

	public void CauseElectrocution()
	{
		this.PlayMovementState(this.electrocuteState, true, -1);
	}

	public void SetStunInvulnerabilityTime(float time)
	{
		this._stunInvulnerabilityTime = time;
	}

	/// <summary>
	/// Never shortens a stun, and scales the request by _stunTimeM. Example: current 0.2, request
	/// 0.5 and multiplier 1.5 give 0.75.
	/// </summary>
	public void SetStunTime(float time)
	{
		this._stunTime = Mathf.Max(this._stunTime, time * this._stunTimeM);
	}

	public void CancelStun()
	{
		this._stunTime = 0f;
	}

	/// <summary>
	/// Reshapes the body per architype. The EgoManiac head is enlarged 1.2 times and its joint
	/// anchor is moved. It also sets max health from the architype and current health from the
	/// saved hero health, fetching Health when it is still null.
	/// </summary>
	public void SetupArchitype(OfficeArchitype architype)
	{
		Debug.Log("SetupArchitype" + ((architype != null) ? architype.ToString() : null));
		if (architype == OfficeArchitype.EgoManiac)
		{
			this.Head.transform.localScale = this.Head.transform.localScale * 1.2f;
			this.Head.GetComponent<ConfigurableJoint>().anchor = new Vector3(0f, 0.12f, 0f);
			this.Head.GetComponent<ConfigurableJoint>().autoConfigureConnectedAnchor = false;
			this.Head.GetComponent<ConfigurableJoint>().connectedAnchor -= Vector3.up * 0.09f;
		}
		else if (architype == OfficeArchitype.Weeb)
		{
			this.Torso.transform.localScale = this.Torso.transform.localScale * 0.9f;
			this.Head.transform.localScale = this.Head.transform.localScale * 1.12f;
		}
		else if (architype == OfficeArchitype.Jogger)
		{
			this.Torso.transform.localScale = this.Torso.transform.localScale * 0.866f;
			this.Head.transform.localScale = this.Head.transform.localScale * 1.12f;
			this.LeftThigh.transform.localScale = this.LeftThigh.transform.localScale * 1.25f;
			this.RightThigh.transform.localScale = this.RightThigh.transform.localScale * 1.25f;
			this.LeftLeg.transform.localScale = this.LeftLeg.transform.localScale * 0.93f;
			this.RightLeg.transform.localScale = this.RightLeg.transform.localScale * 0.93f;
		}
		Debug.Log("Setup architype " + architype.name);
		if (this._health == null)
		{
			this._health = base.GetComponent<Health>();
		}
		this._health.maxHealth = architype.startingHealth;
		this._health.SetCurrentHealth(GameProgressManager.CurrentGameState.heroHealth);
	}

	public void PlayIdleState()
	{
		this.PlayMovementState(this.idleState, true, -1);
	}

	/// <summary>
	/// Every character within 0.5 of pos (mask 1024) that is climbing gets a zero-amount Panic hit
	/// with a forced stun. When allowed, standing characters that aren't stunned get the same hit
	/// and are also knocked 2 up, with an explosion force of 13 from pos.
	/// </summary>
	public void TryDislodgeClimbingEnemies(Vector3 pos, bool canKnockStandingEnemies = false)
	{
		foreach (Collider collider in Physics.OverlapSphere(pos, 0.5f, 1024))
		{
			CharacterMovement enemy = collider.GetComponentInParent<CharacterMovement>();
			if (enemy.IsClimbingLadder())
			{
				enemy.Hurt(new Damage(Unit, 0f, DamageType.Panic, null, default(Vector3), default(Vector3), null, 2f, null), true);
			}
			else if (canKnockStandingEnemies && !enemy.IsStunned)
			{
				enemy.Hurt(new Damage(Unit, 0f, DamageType.Panic, null, default(Vector3), default(Vector3), null, 2f, null), true);
				enemy.Knock(Vector3.up * 2f, pos, 13f);
			}
		}
	}

	/// <summary>
	/// Stands up only when neither hand is grabbing, ground is within 0.9, and the torso is tipped
	/// past the point where its up.y drops below 0.5.
	/// </summary>
	public void TryGetUp()
	{
		if (this.getUpState != null && !this._leftHandGrabber.HasGrabbed && !this._rightHandGrabber.HasGrabbed && !this.IsInAir(0.9f, 0f) && this.Torso.transform.up.y < 0.5f)
		{
			this.PlayMovementState(this.getUpState, true, -1);
		}
	}

	public void BecomeConfused()
	{
		if (this.confusedState != null)
		{
			this.PlayMovementState(this.confusedState, true, -1);
		}
	}

	/// <summary>
	/// Prefers the upward confused state and falls back to the plain one. It does nothing when
	/// neither is assigned.
	/// </summary>
	public void BecomeConfusedUpward()
	{
		if (this.confusedStateUpwards != null)
		{
			this.PlayMovementState(this.confusedStateUpwards, true, -1);
			return;
		}
		if (this.confusedState != null)
		{
			this.PlayMovementState(this.confusedState, true, -1);
		}
	}

	/// <summary>
	/// Pushes away from the other character along x only, with 54 on the torso for 0.4 s and 12 on
	/// the head for 0.3 s. It overwrites the stun with 0.8 s and drops breakable grabs.
	/// </summary>
	public void ReactToSmell(CharacterMovement otherCharacter)
	{
		float otherOffsetX = otherCharacter.Torso.worldCenterOfMass.x - this.Torso.worldCenterOfMass.x;
		this.PlayMovementState(this.revulsedState, true, -1);
		AddForceForTime.AddForce(this.Torso.gameObject, new Vector3(Mathf.Sign(otherOffsetX) * -54f, 0f, 0f), 0.4f, true);
		AddForceForTime.AddForce(this.Head.gameObject, new Vector3(Mathf.Sign(otherOffsetX) * -12f, 0f, 0f), 0.3f, true);
		this._stunTime = 0.8f;
		this.ReleaseGrab(false);
	}

	public void AddStickyBodyPart(StickBodyPartToWall sticky)
	{
		this._stickingBodyParts.Add(sticky);
	}

	public void RemoveStickyBodyPart(StickBodyPartToWall sticky)
	{
		this._stickingBodyParts.Remove(sticky);
	}

	public void ReleaseElectricity()
	{
		// The stored data is cleared before TakeDamage, so the delayed electric damage is applied
		// at most once.
		if (this._electricDamage != null)
		{
			float damage = this._electricDamage.GetDamage();
			this._electricDamage = null;
			this._health.TakeDamage(new Damage(null, damage, DamageType.Force, null, default(Vector3), default(Vector3), null, 2f, null));
		}
	}

	public void HeadBecomeFragile()
	{
		this._headFragile.BecomeFragile();
	}

	/// <summary>
	/// Marks this enemy as skipped: the AI forgets its target, the colours flash, and a
	/// SkippedEnemy component stores the health and XP values. UndoSkippedEnemy removes it again.
	/// </summary>
	public void TriggerBeenSkipped(float healthGained, int xpPoints)
	{
		if (this._ai != null)
		{
			this._ai.ForgetEnemy();
		}
		this._characterColors.Flash();
		this._skippedEnemy = base.gameObject.AddComponent<SkippedEnemy>();
		this._skippedEnemy.healthGained = healthGained;
		this._skippedEnemy.xpGained = xpPoints;
	}

	public void UndoSkippedEnemy()
	{
		if (this._skippedEnemy != null)
		{
			this._characterColors.Flash();
			UnityEngine.Object.Destroy(this._skippedEnemy);
			this._skippedEnemy = null;
		}
	}

	public bool IsDodging()
	{
		return this._currentMovementState != null && this._currentMovementState.IsDodging();
	}

	public void GuanteeClimbingLadder()
	{
		if (this._guaranteeClimbingLadder)
		{
			this._guaranteeClimbingLadder.TurnOn();
		}
	}

	public void TryUseAmmo()
	{
		// Gun moves use one ammo per call, found through the state's ComboIndex, which TryAttack
		// already wrapped to a valid slot.
		if (this._currentMovementState != null && this.Unit.Faction == FactionType.Hero && this._currentMovementState.ComboIndex >= 0 && UpgradeManager.Instance.moveAmmo[this._currentMovementState.ComboIndex].maxAmmo > 0 && UpgradeManager.Instance.moveAmmo[this._currentMovementState.ComboIndex].isGun)
		{
			UpgradeManager.Instance.moveAmmo[this._currentMovementState.ComboIndex].currentAmmo--;
			UpgradeManager.Instance.moveUIList[this._currentMovementState.ComboIndex].UpdateBar();
		}
	}

	/// <summary>
	/// The same array serves both the normal and the low-health exit-stun choices, so health no
	/// longer affects which one is used.
	/// </summary>
	public void ChangeExitStunMoves(CharacterMovementState[] newMoves)
	{
		this.exitStunStates = newMoves;
		this.exitStunStatesLowHealth = newMoves;
	}

	public void StartPanicking(bool forced, float time)
	{
		// Stun is applied only when the panic state actually started.
		if (this.PlayMovementState(this.standingPanic, forced, -1))
		{
			this.SetStunTime(time);
		}
	}

	/// <summary>
	/// Lets a corpse scream again at once and pushes the fade start 4 s ahead.
	/// </summary>
	public void ResetCorpseFearTime()
	{
		this._deathTime = Time.time + 4f;
		this._lastCorpseFearTime = Time.time;
	}

	private FloorHolder _currentFloorHolder;

	private Health _health;

	private Unit _unit;

	private CharacterPhysics _physics;

	private CharacterInput _input;

	private EnemyAI _ai;

	private CharacterWeaponVisibility _weaponVisibility;

	/// <summary>
	/// An ever-growing combo counter. Each reader wraps it with modulo the move-list count.
	/// </summary>
	private int _moveListIndex;

	private int _missedAttacks;

	private float _lastDamageDealtTime;

	private float _lastNearlyDamageDealtTime;

	/// <summary>
	/// Adds up time spent outside full-control states. After 155.5 s the combo index is reset.
	/// </summary>
	private float _noAttackTime;

	private float _deathTime;

	private bool _fadingCorpse;

	private float _lastCorpseFearTime;

	private bool _stillPerformingMove;

	[SerializeField]
	private float _extraHeight;

	[SerializeField]
	private DamageSlash _attackSlash;

	private bool _isOnLadder;

	private LockTorsoHeight _lockTorsoHeight;

	[SerializeField]
	private Rigidbody _rigidbody;

	[SerializeField]
	private Rigidbody _head;

	[SerializeField]
	private Rigidbody _leftArm;

	[SerializeField]
	private Rigidbody _rightArm;

	[SerializeField]
	private Rigidbody _leftThigh;

	[SerializeField]
	private Rigidbody _rightThigh;

	[SerializeField]
	private Rigidbody _leftLeg;

	[SerializeField]
	private Rigidbody _rightLeg;

	[SerializeField]
	private Transform _leftFootEnd;

	[SerializeField]
	private Transform _rightFootEnd;

	[SerializeField]
	private Rigidbody _spine1;

	[SerializeField]
	private Rigidbody _spine2;

	[SerializeField]
	private BodyPartSound _headSound;

	[SerializeField]
	private BodyPartSound _ballsSound;

	[SerializeField]
	private ImpactFloorSounds _headFragile;

	[SerializeField]
	private Transform _leftFistEnd;

	[SerializeField]
	private Transform _rightFistEnd;

	private Rigidbody[] _allRigidbodies;

	private Collider _currentLadderCollider;

	/// <summary>
	/// Seconds of stun left. Values above zero block input, state selection and AI in Update.
	/// </summary>
	private float _stunTime;

	private float _stunInvulnerabilityTime;

	/// <summary>
	/// A build-up measure that rises four times as fast while stunned and is capped at 4 outside
	/// stun. It drives the break-out of stun and resistance to repeated stuns.
	/// </summary>
	private float _totalStunTime;

	private DamageData _electricDamage;

	private HoldUpright _holdUpright;

	private MaintainHeight _maintainHeight;

	private FaceTarget _torsoFacing;

	[SerializeField]
	private EffectSoundBank _jumpSound;

	private float _timeInAir;

	private float _lastJumpTime;

	private CharacterMovementState _currentMovementState;

	/// <summary>
	/// A state waiting for ExitState to play it forced. It is filled only by
	/// ClumsyMissedEnemyAttack.
	/// </summary>
	private CharacterMovementState _nextQueuedState;

	/// <summary>
	/// Reset by PlayMovementState, advanced in FixedUpdate, and restarted by Hurt during
	/// electrocution.
	/// </summary>
	private float _currentMovementStateTimer;

	[SerializeField]
	private CharacterMovementState idleState;

	[SerializeField]
	private CharacterMovementState idleInjuredState;

	[SerializeField]
	private CharacterMovementState idleStateSuspicious;

	[SerializeField]
	private CharacterMovementState idleStateStunned;

	[SerializeField]
	private CharacterMovementState runState;

	[SerializeField]
	private CharacterMovementState runInjuredState;

	[SerializeField]
	private CharacterMovementState runNinjaState;

	[SerializeField]
	private CharacterMovementState turnAroundState;

	[SerializeField]
	private CharacterMovementState jumpUpState;

	[SerializeField]
	private CharacterMovementState jumpDownState;

	[SerializeField]
	private CharacterMovementState jumpDownForwardState;

	[SerializeField]
	private CharacterMovementState airSwimmingState;

	[SerializeField]
	private CharacterMovementState doubleJumpState;

	[SerializeField]
	private CharacterMovementState tumblingState;

	[SerializeField]
	private CharacterMovementState tumblePanic;

	[SerializeField]
	private CharacterMovementState standingPanic;

	[SerializeField]
	private CharacterMovementState groinPainState;

	[SerializeField]
	private CharacterMovementState headHurtState;

	[SerializeField]
	private CharacterMovementState slapSpin;

	[SerializeField]
	private CharacterMovementState slapParade;

	[SerializeField]
	private CharacterMovementState[] exitStunStates;

	[SerializeField]
	private CharacterMovementState[] exitStunStatesLowHealth;

	[SerializeField]
	private CharacterMovementState breakOutOfStunState;

	[SerializeField]
	private CharacterMovementState confusedState;

	[SerializeField]
	private CharacterMovementState confusedStateUpwards;

	[SerializeField]
	private CharacterMovementState revulsedState;

	[SerializeField]
	private CharacterMovementState crawlingState;

	[SerializeField]
	private CharacterMovementState crawlingReachState;

	[SerializeField]
	private CharacterMovementState landState;

	[SerializeField]
	private CharacterMovementState getUpState;

	[SerializeField]
	private CharacterMovementState struggleToBalanceState;

	[SerializeField]
	private CharacterMovementState rollForwardState;

	[SerializeField]
	private CharacterMovementState climbLedgeState;

	[SerializeField]
	private CharacterMovementState climbLadderState;

	[SerializeField]
	private CharacterMovementState clingOnState;

	[SerializeField]
	private CharacterMovementState climbWallState;

	[SerializeField]
	private CharacterMovementState attackState;

	[SerializeField]
	private CharacterMovementState attackUpwardState;

	[SerializeField]
	private CharacterMovementState attackDivePunchState;

	[SerializeField]
	private CharacterMovementState attackPunchLeftState;

	[SerializeField]
	private CharacterMovementState attackPunchRightState;

	[SerializeField]
	private CharacterMovementState attackFireGunState;

	[SerializeField]
	private CharacterMovementState attackFirePistolState;

	[SerializeField]
	private CharacterMovementState attackFireMachineGunState;

	[SerializeField]
	private CharacterMovementState knifeThrowState;

	[SerializeField]
	private CharacterMovementState attackDownwardsState;

	[SerializeField]
	private CharacterMovementState attackFlyKickState;

	[SerializeField]
	private CharacterMovementState attackKickKneeState;

	[SerializeField]
	private CharacterMovementState attackRoundhouseKickState;

	[SerializeField]
	private CharacterMovementState attackSpinKickState;

	[SerializeField]
	private CharacterMovementState attackBicycleKickState;

	[SerializeField]
	private CharacterMovementState grabState;

	[SerializeField]
	private CharacterMovementState deathState;

	[SerializeField]
	private CharacterMovementState deathFartState;

	[SerializeField]
	private CharacterMovementState deathStateFear;

	[SerializeField]
	private CharacterMovementState stunnedState;

	[SerializeField]
	private CharacterMovementState fallOverState;

	[SerializeField]
	private CharacterMovementState fallOverHeadacheState;

	[SerializeField]
	private CharacterMovementState slipBackwardsState;

	[SerializeField]
	private CharacterMovementState slipForwardsState;

	[SerializeField]
	private CharacterMovementState shockedState;

	[SerializeField]
	private CharacterMovementState staggeredState;

	[SerializeField]
	private CharacterMovementState staggeredHeadHurt;

	[SerializeField]
	private CharacterMovementState headacheState;

	[SerializeField]
	private CharacterMovementState electrocuteState;

	[SerializeField]
	private CharacterMovementState sitOnChairState;

	[SerializeField]
	private CollisionDamager _leftFistDamager;

	[SerializeField]
	private CollisionDamager _rightFistDamager;

	[SerializeField]
	private CollisionDamager _leftFootDamager;

	[SerializeField]
	private CollisionDamager _rightFootDamager;

	[SerializeField]
	private CollisionDamager _headDamager;

	[SerializeField]
	private HandGrabber _leftHandGrabber;

	[SerializeField]
	private HandGrabber _rightHandGrabber;

	[SerializeField]
	private bool _resistMultipleStaggerings;

	[SerializeField]
	private bool _resistMultipleStunnings;

	[SerializeField]
	private bool _cannotBeStunnedWhileAttacking;

	[SerializeField]
	private bool _lessClumsy;

	private float _lastStaggeredTime;

	/// <summary>
	/// The rotating index into the exit-stun arrays. It is never reset, so successive stuns cycle
	/// through the entries.
	/// </summary>
	private int exitStunCount;

	private OfficeChair _sittingOnChair;

	private SkippedEnemy _skippedEnemy;

	private CharacterColors _characterColors;

	private GuaranteeClimbingLadder _guaranteeClimbingLadder;

	/// <summary>
	/// Sentinel until the first CalculateFloor, so that MaxFloor and the floor-increase check in
	/// Update start below any real floor.
	/// </summary>
	private int _floor = -1000;

	private int _maxFloor = -1000;

	[SerializeField]
	private float _movementSpeed = 10f;

	[SerializeField]
	private float _movementInjuredSpeed = 4f;

	[SerializeField]
	private float _jumpSpeed = 20f;

	[SerializeField]
	private float _groinSize = 0.36f;

	[SerializeField]
	private float _stunOnDamageTaken = 0.3f;

	[SerializeField]
	private bool _killOutOfBounds = true;

	private int _facingDirection = 1;

	[SerializeField]
	private float _stunTimeM = 1f;

	/// <summary>
	/// Starts below zero so that a character idle from the beginning doesn't play the land state.
	/// </summary>
	private float _landImpactTime = -2f;

	[SerializeField]
	private float _lessClumsyDelay = 4f;

	/// <summary>
	/// Starts at -2 so that the first clumsy slip is not held back by _lessClumsyDelay.
	/// </summary>
	private float _lastClumsyTime = -2f;

	[SerializeField]
	private bool _releaseZConstraintsOnDeath = true;

	/// <summary>
	/// Parts currently stuck to walls. StickingBodyPartCount reads it, and Die unsticks every one.
	/// </summary>
	private List<StickBodyPartToWall> _stickingBodyParts = new List<StickBodyPartToWall>();
}
