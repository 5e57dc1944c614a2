/*
 * Makes a character say a message after a delay, optionally also playing a movement state and a
 * voice line. Start turns the character toward a fixed direction or, if none is set, toward x = 0.
 * Update counts the delay down only while the character is idle and alive and the hero exists, is
 * on the same floor and can move. The outer check needs a positive delay, so the message fires
 * once.
 */
using UnityEngine;

public class DelayedTalking : MonoBehaviour
{
	[SerializeField] private float _delay = 1f;
	[SerializeField] private string message = "";
	CharacterMovement _character;
	[SerializeField] private CharacterMovementState playState;
	[SerializeField] private EffectSoundBank _voiceLine;
	[SerializeField] private int forceFacingDirection;
	[SerializeField] private bool _waitForEnabledAI = true;
	[SerializeField] private bool _waitForNotWorkingPlayer;
	[SerializeField] private FactionType _onlyIfFaction = FactionType.None;
	
	private void Start()
	{
		_character = GetComponent<CharacterMovement>();
		
		if (forceFacingDirection != 0) {
			_character.ForceFacingDirection(forceFacingDirection);
		} else {
			// A character at x = 3 gets -1 and faces toward the origin.
			_character.ForceFacingDirection((int)-Mathf.Sign(transform.position.x));
		}
	}
	
	private void Update()
	{
		// Nothing counts during the first tenth of a second after the level loads.
		if (Time.timeSinceLevelLoad > 0.1f && _delay > 0f) {
			if (!_waitForEnabledAI || _character.AI.enabled) {
				if (!_character.IsBusyWorking() && _character.Health.IsAlive && UnitManager.Instance.GetHero() != null && UnitManager.Instance.GetHero().Floor == _character.Unit.Floor && UnitManager.Instance.GetHero().Movement.enabled) {
					if (!_waitForNotWorkingPlayer || !UnitManager.Instance.GetHero().Movement.IsBusyWorking()) {
						// Each frame counts for at most 0.0334 seconds, so one long frame cannot
						// skip the wait.
						_delay -= Mathf.Clamp(Time.deltaTime, 0f, 0.0334f);
						if (_delay <= 0f) {
							GetComponentInChildren<TalkingHead>().Talk(message);
							
							if (playState != null) {
								if (_onlyIfFaction == FactionType.None || _onlyIfFaction == _character.Unit.Faction) {
									if (forceFacingDirection != 0) {
										_character.ForceFacingDirection(forceFacingDirection);
									}
									_character.PlayMovementState(playState);
									if (_character.Unit.Faction == FactionType.Enemy) {
										_character.AI.TransitionToAgressiveState();
									}
									_voiceLine.Play(_character.Torso.worldCenterOfMass);
								}
							}
						}
					}
				}
			}
		}
	}
}
