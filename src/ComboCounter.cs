/*
 * Tracks the hero's combo count and shows it as text whose colour and shake grow with the combo
 * level. Callers change a pending count through IncreaseComboCount and ResetComboCount. Update
 * copies that count into the shown combo, redraws the number, recomputes the level and plays a
 * short flash. The shown combo also decides the double-damage window, while a separate counter
 * tracks moves with upgraded ammo.
 */
using TMPro;
using UnityEngine;

public class ComboCounter : SingletonBehaviour<ComboCounter> {
	public int CurrentCombo {
		get {
			return this._currentCombo;
		}
	}

	public int ComboLevel {
		get {
			return this._currentComboLevel;
		}
	}

	public float comboMultiplier = 0.1f;

	[SerializeField]
	private Color[] comboLevelColors;

	[SerializeField]
	private EffectSoundBank _comboBreakSound;

	[SerializeField]
	private EffectSoundBank[] _comboLevelUpSounds;

	/// <summary>
	/// Shown combo; it trails _comboCount until the next Update copies the pending count across.
	/// </summary>
	private int _currentCombo;

	private int _comboCount;

	private int _currentComboLevel;

	/// <summary>
	/// Last combo value that still deals double damage; -1 is below any combo of 0 or more, so it
	/// switches doubling off.
	/// </summary>
	private int _doubleDamageUntilMove = -1;

	private int _upgradedMovesLeft = 0;

	private TextMeshProUGUI text;

	private float _flashTime;

	private Color _color;

	private Vector3 _textPosition;

	private void Start() {
		this.text = base.GetComponent<TextMeshProUGUI>();
		this.text.color = this.comboLevelColors[0];
		this._color = this.text.color;
		// Starting at 1 while _comboCount is 0 makes the first Update see a change, draw 0 and
		// clear double damage.
		this._currentCombo = 1;
		this._textPosition = this.text.transform.localPosition;

	}

	private void Update() {
		if (Input.GetKeyDown(KeyCode.KeypadPlus)) {
			this.IncreaseComboCount(1);
		}
		if (Input.GetKeyDown(KeyCode.KeypadMinus)) {
			SingletonBehaviour<UnitManager>.Instance.GetHero().Health.TakeDamage(new Damage(null, 1f, DamageType.Force));
		}
		if (this._comboCount != this._currentCombo) {
			if (this._comboCount > this._currentCombo) {
				this._flashTime = 0.2f;
			} else {
				this._doubleDamageUntilMove = -1;
			}
			this._currentCombo = this._comboCount;
			this.UpdateCombo(this._currentCombo);
			// With a multiplier of 0.1 there are ten combo hits per level, so combo 23 gives
			// floor(2.3) = 2. Levels stop at 4, so comboLevelColors needs five entries.
			int comboLevel = Mathf.Clamp(Mathf.FloorToInt(this._currentCombo * this.comboMultiplier), 0, 4);
			if (this._currentComboLevel != comboLevel) {
				this._currentComboLevel = comboLevel;
				this._color = this.comboLevelColors[this._currentComboLevel];
				this._flashTime = 0.2f;
				// Level n plays sound n-1, and levels beyond the end of the sound array stay
				// silent.
				if (this._currentComboLevel > 0 && this._currentComboLevel - 1 < this._comboLevelUpSounds.Length) {
					this._comboLevelUpSounds[this._currentComboLevel - 1].Play();
				}
			}
		}
		if (this._flashTime > 0f) {
			this._flashTime -= Time.deltaTime;
			if (this._flashTime < 0f) {
				this._flashTime = 0f;
			}
			// At the start of the 0.2 second flash this adds 0.4 white, which fades back to the
			// level colour.
			this.text.color = this._color + Color.white * this._flashTime * 2f;
			if (this._currentComboLevel > 0) {
				// Shake amplitude is 8 × shakeAmount × levelScale, so a fresh flash at level 2
				// gives 8 × 0.4 × 2 = 6.4 units. On the frame the flash reaches 0 the text returns
				// to its rest position.
				float shakeAmount = Mathf.Clamp01(this._flashTime * 2f);
				float levelScale = 1f + this._currentComboLevel * 0.5f;
				this.text.transform.localPosition = this._textPosition + new Vector3(Mathf.Sin(Time.time * 22f * levelScale) * shakeAmount * 8f * levelScale, Mathf.Sin(Time.time * 24f * levelScale) * shakeAmount * 8f * levelScale, 0f);
			}
		}
	}

	public void IncreaseComboCount(int amount) {
		this._comboCount += amount;
	}

	public void ResetComboCount(CharacterMovement heroMovement) {
		// Combos above 4 trigger the passive burst, and combos above 9 also play the break sound
		// and flash the hero. The count is zeroed either way.
		if (this._comboCount > 4) {
			if (this._comboCount > 9) {
				this._comboBreakSound.Play(Camera.main.transform.position + Vector3.forward * 5f);
				heroMovement.CharacterColors.Flash();
			}
			if (SingletonBehaviour<PassiveManager>.Instance.HasDrunkenMaster()) {
				SingletonBehaviour<EffectsController>.Instance.CreateWhiteRing(heroMovement.Torso.worldCenterOfMass);
				SingletonBehaviour<EffectsController>.Instance.CreateEmptyBottle(heroMovement.RightHandEnd.position.WithZ(-0.3f) + Vector3.up * 0.2f, heroMovement.Torso.velocity.WithY(heroMovement.Torso.velocity.y * 0.3f) * 1.2f - heroMovement.FacingDirection * 4 * Vector3.right + Vector3.up * 8f);
				EffectsController.ApplyExplosionForce(heroMovement.Torso.worldCenterOfMass, 4.2f, 4f, heroMovement.Unit, heroMovement.Unit.Faction, heroMovement.Unit.Floor);
				foreach (Unit current in SingletonBehaviour<UnitManager>.Instance.GetAllEnemiesOnFloor(heroMovement.Unit, false)) {
					current.Movement.StartPanicking(false, 0.4f);
				}
			}
		}
		this._comboCount = 0;
		this.ResetDamageMultiplier();
	}

	public void ResetDamageMultiplier() {
		this._doubleDamageUntilMove = -1;
	}

	public void UpdateCombo(int combo) {
		this.text.text = combo.ToString();
	}

	public void SetDoubleDamageFor(int moves) {
		// Counted from the shown combo: at combo 5 with 3 moves, combos 5 to 8 deal double damage
		// and combo 9 goes back to 1.
		this._doubleDamageUntilMove = this._currentCombo + moves;
	}

	public void SetUpgradedAmmoFor(int moves) {
		this._upgradedMovesLeft += moves;
	}

	public int GetDamageMultiplier() {
		if (this._doubleDamageUntilMove >= this._currentCombo) {
			return 2;
		}
		return 1;
	}

	public bool HasUpgradedAmmo() {
		return this._upgradedMovesLeft > 0;
	}

	public void UseUpgradedAmmo() {
		// Stops at zero, so extra calls don't leave a negative balance.
		if (this._upgradedMovesLeft > 0) {
			this._upgradedMovesLeft--;
		}
	}
}
