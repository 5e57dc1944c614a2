/*
 * Watches a character's Health each frame and runs one shared set of configured actions when
 * chosen hit counts, health fractions or death are reached. Update compares current health with
 * the value recorded at the last drop, so only decreases count as hits. Each trigger calls
 * Trigger, which starts TriggerRoutine as a coroutine; that routine waits _delay seconds and then
 * applies every enabled action in a fixed order through the cached CharacterMovement. A movement
 * state that takes full control is re-asserted briefly by HoldMovementState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterHealthTrigger : MonoBehaviour
{
	[SerializeField] private bool _triggerWhenHurt;
	[SerializeField] private bool _triggerWhenHurtTwice;
	[SerializeField] private bool _triggerWhenHurtThrice;
	[SerializeField] private bool _triggerWhenHurtFourth;
	[SerializeField] private bool _triggerWhenHurtFifth;
	[SerializeField] private bool _triggerWhenHurtSixth;
	[SerializeField] private bool _triggerWhenDead;
	[SerializeField] private bool _triggerWhenThreeQuartersHealth;
	[SerializeField] private bool _triggerWhenTwoThirdsHealth;
	[SerializeField] private bool _triggerWhenHalfHealth;
	[SerializeField] private bool _triggerWhenThirdHealth;
	[SerializeField] private bool _triggerWhenQuarterHealth;
	[SerializeField] private bool _triggerWhenFifthHealth;
	[SerializeField] private bool _triggerWhenSixthHealth;

	[SerializeField] private float _delay;
	[SerializeField] private string _playSpeech = "";
	
	[Space]
	[SerializeField] private bool _endLevel;
	[SerializeField] private bool _spawnPresent;
	
	[SerializeField] private EffectSoundBank _playSound;
	[SerializeField] private CharacterMovementState _playMovementState;
	
	[SerializeField] private bool _becomeEnemy;
	[SerializeField] private bool _timeSlow;
	[SerializeField] private bool _victory;
	
	[SerializeField] private CharacterMovementState[] _newCloseRangeMoves;
	[SerializeField] private CharacterMovementState[] _newLongRangeMoves;
	[SerializeField] private CharacterMovementState[] _newExitStunMoves;
	
	[SerializeField] private ColorsProfile _colorProfile;
	[SerializeField] private bool _cameraFollow;
	[SerializeField] private bool _cameraFollowRelease;
	
	Health _health;
	CharacterMovement _character;
	float _currentHealth;
	int _hurtCount;
	bool _isAlive = true;
	FloorHolder _floor;
	
	private void Start()
	{
		// Caches the starting health as the baseline for detecting drops; the floor at the
		// character's height is looked up once for the present spawner, or is null without a
		// LevelGenerator.
		_health = GetComponent<Health>();
		_character = GetComponent<CharacterMovement>();
		_currentHealth = _health.CurrentHealth;
		
		_floor = LevelGenerator.HasInstance ? LevelGenerator.Instance.GetFloor(_character.Position.y) : null;
	}
	
	private void Update()
	{
		// Healing does not move the baseline, so after healing a later hit counts only once health
		// falls below the last recorded value.
		if (_isAlive && _health.CurrentHealth < _currentHealth) {
			// This is checked before the increment, so count 0 means the first hit; the numbered
			// checks below run after it, so count 2 is the second hit.
			if (_triggerWhenHurt && _hurtCount == 0) {
				Trigger();
			}
			
			_hurtCount++;
			
			if (_triggerWhenHurtTwice && _hurtCount == 2) {
				Trigger();
			}
			
			if (_triggerWhenHurtThrice && _hurtCount == 3) {
				Trigger();
			}
			
			if (_triggerWhenHurtFourth && _hurtCount == 4) {
				Trigger();
			}
			
			if (_triggerWhenHurtFifth && _hurtCount == 5) {
				Trigger();
			}
			
			if (_triggerWhenHurtSixth && _hurtCount == 6) {
				Trigger();
			}
			
			// Each health-fraction trigger fires once and then clears its own flag. One large hit
			// can cross several thresholds: a drop from 0.8 to 0.3 fires the three-quarters,
			// two-thirds, half and third triggers in the same frame, and each starts its own
			// routine.
			if (_triggerWhenThreeQuartersHealth && _health.NormalizedHealth <= 0.75f) {
				Trigger();
				_triggerWhenThreeQuartersHealth = false;
			}
			
			if (_triggerWhenTwoThirdsHealth && _health.NormalizedHealth <= 0.666f) {
				Trigger();
				_triggerWhenTwoThirdsHealth = false;
			}
			
			if (_triggerWhenHalfHealth && _health.NormalizedHealth <= 0.5f) {
				Trigger();
				_triggerWhenHalfHealth = false;
			}
			
			if (_triggerWhenThirdHealth && _health.NormalizedHealth <= 0.33f) {
				Debug.Log("Trigger at third health ");
				Trigger();
				_triggerWhenThirdHealth = false;
			}
			
			if (_triggerWhenQuarterHealth && _health.NormalizedHealth <= 0.25f) {
				Trigger();
				_triggerWhenQuarterHealth = false;
			}
			
			if (_triggerWhenFifthHealth && _health.NormalizedHealth <= 0.2f) {
				Trigger();
				_triggerWhenFifthHealth = false;
			}
			
			if (_triggerWhenSixthHealth && _health.NormalizedHealth <= 0.1667f) {
				Trigger();
				_triggerWhenSixthHealth = false;
			}
			
			_currentHealth = _health.CurrentHealth;
		}
		
		// Death is checked outside the hit block and clears _isAlive, which also stops all later
		// hit triggers; without _triggerWhenDead, _isAlive stays true.
		if (_triggerWhenDead && _isAlive && !_health.IsAlive) {
			_isAlive = false;
			Trigger();
		}
	}
	
	void Trigger()
	{
		StartCoroutine(TriggerRoutine());
	}
	
	/// <summary>
	/// Several triggers in one frame run this routine side by side, and each repeats the same
	/// actions.
	/// </summary>
	IEnumerator TriggerRoutine()
	{
		if (_delay > 0f) {
			yield return new WaitForSeconds(_delay);
		}
		
		if (_playMovementState != null) {
			Debug.Log("Play movement state  " + _playMovementState.name);
			_character.PlayMovementState(_playMovementState);
			// States with takeFullControl are played again over the next frames whenever the
			// character has left them.
			if (_playMovementState.takeFullControl) {
				StartCoroutine(HoldMovementState(_playMovementState));
			}
		}
		
		if (!_playSpeech.IsNullOrEmpty()) {
			_character.GetComponentInChildren<TalkingHead>().Talk(_playSpeech);
		}
		
		if (_playSound != null) {
			_playSound.Play(_character.Head.transform.position);
		}
		
		if (_endLevel) {
			Debug.Log("End level ");
			SceneFadeOutWipe.Instance.FadeOut(_character.Head.transform);
		}
		
		if (_spawnPresent) {
			Debug.Log("Spawn Present ");
			PresentSpawner.Instance.SpawnPresent(_floor, false);
		}
		
		if (_becomeEnemy) {
			_character.Unit.AssignNewFaction(FactionType.Enemy, 100000.0f);
			_character.CharacterColors.Flash();
			_character.AI.LookForEnemy();
			_character.AI.TransitionToAgressiveState();
		}
		
		// Attack overrides change when either list has entries; the other list is passed as it is,
		// which may be null or empty.
		if ((_newCloseRangeMoves != null && _newCloseRangeMoves.Length > 0) || (_newLongRangeMoves != null && _newLongRangeMoves.Length > 0)) {
			Debug.Log("Change moves ");
			_character.AI.ChangeOverridenAttacks(_newCloseRangeMoves, _newLongRangeMoves);
		}
		
		if ((_newExitStunMoves != null && _newExitStunMoves.Length > 0)) {
			Debug.Log("Change exit stun moves ");
			_character.ChangeExitStunMoves(_newExitStunMoves);
		}
		
		if (_timeSlow) {
			TimeManager.Instance.LerpTimeScaleTo(0.1f);
		}
		
		if (_victory) {
			UnitManager.Instance.GetHero().Movement.SetStunInvulnerabilityTime(10000);
			UnitManager.Instance.GetHero().Health.SetInvulnerable(10000);
			VictoryScreen.Instance.StartVictory();
		}
		
		if (_colorProfile != null) {
			ColorsController.Instance.StartTransition(_colorProfile);
		}
		
		if (_cameraFollow) {
			CameraFloorMovement.Instance.SetForceFollowTransform(_character.Torso.transform);
		}
		
		// With both camera flags set, the release runs last, so the forced follow target ends up
		// null.
		if (_cameraFollowRelease) {
			CameraFloorMovement.Instance.SetForceFollowTransform(null);
		}
	}
	
	public IEnumerator HoldMovementState(CharacterMovementState state)
	{
		// Waits for the end of the frame first, then re-plays the state whenever the character is
		// in another one, for about 0.25 s of frame time.
		yield return new WaitForEndOfFrame();
		if (_character.CurrentMovementState != state) {
			Debug.Log("Force Play state " + state.name);
			_character.PlayMovementState(state);
		}
		
		float time = 0.25f;
		
		while (time > 0f) {
			time -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
			if (_character.CurrentMovementState != state) {
				Debug.Log("Force Play state " + state.name);
				_character.PlayMovementState(state);
			}
		}
	}
}
