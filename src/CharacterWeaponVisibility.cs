/*
 * Maps each WeaponType value to a Weapon object assigned in the inspector, switches that weapon's
 * GameObject on or off, and remembers the weapon shown last so FireWeapon can pass control to it.
 * Start caches the sibling CharacterMovement and shows the always-show weapon, if one is set.
 * After that, both hide methods refuse to act while that character's Health reports alive.
 * ShowWeapon never turns other weapons off, so a caller that wants a single visible weapon hides
 * the others first.
 */
using UnityEngine;

public class CharacterWeaponVisibility : MonoBehaviour
{
	[SerializeField]
	private Weapon pistol;

	[SerializeField]
	private Weapon machineGun;

	[SerializeField]
	private Weapon stapler;

	[SerializeField]
	private Weapon coffeeMug;

	[SerializeField]
	private Weapon coffeeMugDrink;

	[SerializeField]
	private Weapon redBullDrink;

	[SerializeField]
	private Weapon throwingKnife;

	[SerializeField]
	private Weapon taserGun;

	[SerializeField]
	private Weapon ninjaStar;

	[SerializeField]
	private Weapon hammer;

	[SerializeField]
	private Weapon axe;

	[SerializeField]
	private Weapon deliveryBox;

	[SerializeField]
	private Weapon miniGun;

	[SerializeField]
	private Weapon chainSaw;

	[SerializeField]
	private Weapon hadoken;

	[SerializeField]
	private Weapon banana;

	[SerializeField]
	private Weapon glueGun;

	[SerializeField]
	private Weapon mailBomb;

	[SerializeField]
	private Weapon pistolSuicide;

	/// <summary>
	/// The weapon set by the most recent ShowWeapon. It is null before any show and after any hide
	/// call that gets past the always-show guard.
	/// </summary>
	private Weapon _currentWeapon;

	private CharacterMovement _character;

	/// <summary>
	/// When this is not None, the matching weapon is shown at Start, and HideWeapon and
	/// HideAllWeapons return early for as long as the character is alive.
	/// </summary>
	[SerializeField]
	private WeaponType _alwaysShowWeaponType;

	public Weapon CurrentWeapon => _currentWeapon;

	private void Start()
	{
		// This can be null. The hide guards test for that, and with no CharacterMovement they go
		// ahead and hide.
		_character = GetComponent<CharacterMovement>();
		if (_alwaysShowWeaponType != WeaponType.None)
		{
			ShowWeapon(_alwaysShowWeaponType);
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Turns on only the weapon that matches the type and makes it current for FireWeapon. Weapons
	/// already active stay active. A type with no case, such as None, changes neither visibility
	/// nor the current weapon.
	/// </summary>
	public void ShowWeapon(WeaponType weaponType)
	{
		switch (weaponType)
		{
		case WeaponType.Pistol:
			pistol.gameObject.SetActive(true);
			_currentWeapon = pistol;
			break;
		case WeaponType.MachineGun:
			machineGun.gameObject.SetActive(true);
			_currentWeapon = machineGun;
			break;
		case WeaponType.Stapler:
			stapler.gameObject.SetActive(true);
			_currentWeapon = stapler;
			break;
		case WeaponType.CoffeeMug:
			coffeeMug.gameObject.SetActive(true);
			_currentWeapon = coffeeMug;
			break;
		case WeaponType.CoffeeMugDrink:
			coffeeMugDrink.gameObject.SetActive(true);
			_currentWeapon = coffeeMugDrink;
			break;
		case WeaponType.ThrowingKnife:
			throwingKnife.gameObject.SetActive(true);
			_currentWeapon = throwingKnife;
			break;
		case WeaponType.TaserGun:
			taserGun.gameObject.SetActive(true);
			_currentWeapon = taserGun;
			break;
		case WeaponType.NinjaStar:
			ninjaStar.gameObject.SetActive(true);
			_currentWeapon = ninjaStar;
			break;
		case WeaponType.Hammer:
			hammer.gameObject.SetActive(true);
			_currentWeapon = hammer;
			break;
		case WeaponType.Axe:
			axe.gameObject.SetActive(true);
			_currentWeapon = axe;
			break;
		case WeaponType.DeliveryBox:
			deliveryBox.gameObject.SetActive(true);
			_currentWeapon = deliveryBox;
			break;
		case WeaponType.MiniGun:
			miniGun.gameObject.SetActive(true);
			_currentWeapon = miniGun;
			break;
		case WeaponType.Chainsaw:
			chainSaw.gameObject.SetActive(true);
			_currentWeapon = chainSaw;
			break;
		case WeaponType.Hadoken:
			hadoken.gameObject.SetActive(true);
			_currentWeapon = hadoken;
			break;
		case WeaponType.Banana:
			banana.gameObject.SetActive(true);
			_currentWeapon = banana;
			break;
		case WeaponType.RedBullDrink:
			redBullDrink.gameObject.SetActive(true);
			_currentWeapon = redBullDrink;
			break;
		case WeaponType.GlueGun:
			glueGun.gameObject.SetActive(true);
			_currentWeapon = glueGun;
			break;
		case WeaponType.MailBomb:
			mailBomb.gameObject.SetActive(true);
			_currentWeapon = mailBomb;
			break;
		case WeaponType.PistolSuicide:
			pistolSuicide.gameObject.SetActive(true);
			_currentWeapon = pistolSuicide;
			break;
		}
	}

	public void HideWeapon(WeaponType weaponType)
	{
		// The early return needs all four conditions to hold. A missing CharacterMovement or
		// Health, a dead character, or no always-show type lets the hide go ahead, so an
		// always-shown weapon can still be hidden once its owner dies.
		if (_character != null && _character.Health != null && _character.Health.IsAlive && _alwaysShowWeaponType != WeaponType.None)
		{
			return;
		}
		switch (weaponType)
		{
		case WeaponType.Pistol:
			pistol.gameObject.SetActive(false);
			break;
		case WeaponType.MachineGun:
			machineGun.gameObject.SetActive(false);
			break;
		case WeaponType.Stapler:
			stapler.gameObject.SetActive(false);
			break;
		case WeaponType.CoffeeMug:
			coffeeMug.gameObject.SetActive(false);
			break;
		case WeaponType.CoffeeMugDrink:
			coffeeMugDrink.gameObject.SetActive(false);
			break;
		case WeaponType.ThrowingKnife:
			throwingKnife.gameObject.SetActive(false);
			break;
		case WeaponType.TaserGun:
			taserGun.gameObject.SetActive(false);
			break;
		case WeaponType.NinjaStar:
			ninjaStar.gameObject.SetActive(false);
			break;
		case WeaponType.Hammer:
			hammer.gameObject.SetActive(false);
			break;
		case WeaponType.Axe:
			axe.gameObject.SetActive(false);
			break;
		case WeaponType.DeliveryBox:
			deliveryBox.gameObject.SetActive(false);
			break;
		case WeaponType.MiniGun:
			miniGun.gameObject.SetActive(false);
			break;
		case WeaponType.Chainsaw:
			chainSaw.gameObject.SetActive(false);
			break;
		case WeaponType.Hadoken:
			hadoken.gameObject.SetActive(false);
			break;
		case WeaponType.Banana:
			banana.gameObject.SetActive(false);
			break;
		case WeaponType.RedBullDrink:
			redBullDrink.gameObject.SetActive(false);
			break;
		case WeaponType.GlueGun:
			glueGun.gameObject.SetActive(false);
			break;
		case WeaponType.MailBomb:
			mailBomb.gameObject.SetActive(false);
			break;
		case WeaponType.PistolSuicide:
			pistolSuicide.gameObject.SetActive(false);
			break;
		}
		// This is cleared whichever type was passed, even if that type matched no case or was not
		// the current weapon.
		_currentWeapon = null;
	}

	/// <summary>
	/// Turns off every weapon's GameObject. The axe is the only field checked first; Unity's bool
	/// conversion of an object reference is false when it is unassigned or destroyed.
	/// </summary>
	public void HideAllWeapons()
	{
		if (_character != null && _character.Health != null && _character.Health.IsAlive && _alwaysShowWeaponType != WeaponType.None)
		{
			return;
		}
		pistol.gameObject.SetActive(false);
		machineGun.gameObject.SetActive(false);
		stapler.gameObject.SetActive(false);
		coffeeMug.gameObject.SetActive(false);
		coffeeMugDrink.gameObject.SetActive(false);
		throwingKnife.gameObject.SetActive(false);
		taserGun.gameObject.SetActive(false);
		ninjaStar.gameObject.SetActive(false);
		hammer.gameObject.SetActive(false);
		deliveryBox.gameObject.SetActive(false);
		miniGun.gameObject.SetActive(false);
		chainSaw.gameObject.SetActive(false);
		hadoken.gameObject.SetActive(false);
		banana.gameObject.SetActive(false);
		redBullDrink.gameObject.SetActive(false);
		glueGun.gameObject.SetActive(false);
		mailBomb.gameObject.SetActive(false);
		pistolSuicide.gameObject.SetActive(false);
		if (axe)
		{
			axe.gameObject.SetActive(false);
		}
		_currentWeapon = null;
	}

	/// <summary>
	/// Passes the cached CharacterMovement to the current weapon's Fire. With no current weapon the
	/// call does nothing.
	/// </summary>
	public void FireWeapon()
	{
		if (_currentWeapon != null)
		{
			_currentWeapon.Fire(_character);
		}
	}
}
