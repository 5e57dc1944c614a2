/*
 * Defines damage kinds as scriptable-enum assets, each carrying tuning values such as base damage,
 * knockback force and hit flags. Static accessors fetch the full set or one named entry through
 * ScriptableEnum lookups and keep each result in a static field, so later reads skip the lookup.
 * GetDamage and the two GetExtraForce overloads turn an entry's stored values into the amounts
 * used in play. For hero damage they scale those values by the current combo level and by active
 * passive upgrades, read from the ComboCounter and PassiveManager singletons. Non-hero entries
 * pass their base values through unchanged, apart from direction handling in the force overload
 * that takes directions.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Damage Data", menuName = "Scriptable Enum/Damage Data")]
public class DamageData : ScriptableEnum
{
	/// <summary>
	/// Cache for the full set of damage entries; AllDamageDatas fills it on first read.
	/// </summary>
	protected static DamageData[] __allDamageDatas;
	public static DamageData[] AllDamageDatas
	{
		get
		{
			// The test is a plain null check, so whatever array GetValues returns is kept for
			// every later read, even an empty one. Entries added to the set after that first read
			// will not appear.
			if (__allDamageDatas == null)
			{
				__allDamageDatas = ScriptableEnum.GetValues<DamageData>();
			}
			return __allDamageDatas;
		}
	}
	/// <summary>
	/// Each named accessor from here down follows the same pattern: a protected static cache field,
	/// and a getter that looks the entry up by a fixed string key on first use. Because the getter
	/// tests the cached reference with the negation operator rather than a null check, a lookup
	/// that yields nothing is simply retried on the next read. The key text decides which entry is
	/// returned, not the property name, and the two do not always match in spacing, as with the
	/// GroundPunch key.
	/// </summary>
	protected static DamageData __axeDamage;
	public static DamageData AxeDamage
	{
		get
		{
			if (!__axeDamage)
			{
				__axeDamage = ScriptableEnum.GetValue<DamageData>("Axe Damage");
			}
			return __axeDamage;
		}
	}

	protected static DamageData __bicycleKickDamage;
	public static DamageData BicycleKickDamage
	{
		get
		{
			if (!__bicycleKickDamage)
			{
				__bicycleKickDamage = ScriptableEnum.GetValue<DamageData>("Bicycle Kick Damage");
			}
			return __bicycleKickDamage;
		}
	}

	protected static DamageData __boxDeliverDamage;
	public static DamageData BoxDeliverDamage
	{
		get
		{
			if (!__boxDeliverDamage)
			{
				__boxDeliverDamage = ScriptableEnum.GetValue<DamageData>("Box Deliver Damage");
			}
			return __boxDeliverDamage;
		}
	}

	protected static DamageData __bulletCoffeeCupDamage;
	public static DamageData BulletCoffeeCupDamage
	{
		get
		{
			if (!__bulletCoffeeCupDamage)
			{
				__bulletCoffeeCupDamage = ScriptableEnum.GetValue<DamageData>("Bullet Coffee Cup Damage");
			}
			return __bulletCoffeeCupDamage;
		}
	}

	protected static DamageData __bulletKnifeDamage;
	public static DamageData BulletKnifeDamage
	{
		get
		{
			if (!__bulletKnifeDamage)
			{
				__bulletKnifeDamage = ScriptableEnum.GetValue<DamageData>("Bullet Knife Damage");
			}
			return __bulletKnifeDamage;
		}
	}

	protected static DamageData __bulletMachinegunDamage;
	public static DamageData BulletMachinegunDamage
	{
		get
		{
			if (!__bulletMachinegunDamage)
			{
				__bulletMachinegunDamage = ScriptableEnum.GetValue<DamageData>("Bullet Machinegun Damage");
			}
			return __bulletMachinegunDamage;
		}
	}

	protected static DamageData __bulletMiniGunDamage;
	public static DamageData BulletMiniGunDamage
	{
		get
		{
			if (!__bulletMiniGunDamage)
			{
				__bulletMiniGunDamage = ScriptableEnum.GetValue<DamageData>("Bullet MiniGun Damage");
			}
			return __bulletMiniGunDamage;
		}
	}

	protected static DamageData __bulletNinjaStarDamage;
	public static DamageData BulletNinjaStarDamage
	{
		get
		{
			if (!__bulletNinjaStarDamage)
			{
				__bulletNinjaStarDamage = ScriptableEnum.GetValue<DamageData>("Bullet Ninja Star Damage");
			}
			return __bulletNinjaStarDamage;
		}
	}

	protected static DamageData __bulletPistolDamage;
	public static DamageData BulletPistolDamage
	{
		get
		{
			if (!__bulletPistolDamage)
			{
				__bulletPistolDamage = ScriptableEnum.GetValue<DamageData>("Bullet Pistol Damage");
			}
			return __bulletPistolDamage;
		}
	}

	protected static DamageData __bulletStapleDamage;
	public static DamageData BulletStapleDamage
	{
		get
		{
			if (!__bulletStapleDamage)
			{
				__bulletStapleDamage = ScriptableEnum.GetValue<DamageData>("Bullet Staple Damage");
			}
			return __bulletStapleDamage;
		}
	}

	protected static DamageData __bulletTaserDamage;
	public static DamageData BulletTaserDamage
	{
		get
		{
			if (!__bulletTaserDamage)
			{
				__bulletTaserDamage = ScriptableEnum.GetValue<DamageData>("Bullet Taser Damage");
			}
			return __bulletTaserDamage;
		}
	}

	protected static DamageData __chainsawChargeDamage;
	public static DamageData ChainsawChargeDamage
	{
		get
		{
			if (!__chainsawChargeDamage)
			{
				__chainsawChargeDamage = ScriptableEnum.GetValue<DamageData>("Chainsaw Charge Damage");
			}
			return __chainsawChargeDamage;
		}
	}

	protected static DamageData __chokingOnFartDamage;
	public static DamageData ChokingOnFartDamage
	{
		get
		{
			if (!__chokingOnFartDamage)
			{
				__chokingOnFartDamage = ScriptableEnum.GetValue<DamageData>("Choking On Fart Damage");
			}
			return __chokingOnFartDamage;
		}
	}

	protected static DamageData __chopDamage;
	public static DamageData ChopDamage
	{
		get
		{
			if (!__chopDamage)
			{
				__chopDamage = ScriptableEnum.GetValue<DamageData>("Chop Damage");
			}
			return __chopDamage;
		}
	}

	protected static DamageData __coffeeSipDamage;
	public static DamageData CoffeeSipDamage
	{
		get
		{
			if (!__coffeeSipDamage)
			{
				__coffeeSipDamage = ScriptableEnum.GetValue<DamageData>("Coffee Sip Damage");
			}
			return __coffeeSipDamage;
		}
	}

	protected static DamageData __confusedDamage;
	public static DamageData ConfusedDamage
	{
		get
		{
			if (!__confusedDamage)
			{
				__confusedDamage = ScriptableEnum.GetValue<DamageData>("Confused Damage");
			}
			return __confusedDamage;
		}
	}

	/// <summary>
	/// This field and property name leave out the word Damage, unlike most of their neighbours;
	/// callers must use the name exactly as written.
	/// </summary>
	protected static DamageData __enemyBossGroundPunch;
	public static DamageData EnemyBossGroundPunch
	{
		get
		{
			if (!__enemyBossGroundPunch)
			{
				__enemyBossGroundPunch = ScriptableEnum.GetValue<DamageData>("Enemy Boss GroundPunch");
			}
			return __enemyBossGroundPunch;
		}
	}

	protected static DamageData __enemyBossPunch;
	public static DamageData EnemyBossPunch
	{
		get
		{
			if (!__enemyBossPunch)
			{
				__enemyBossPunch = ScriptableEnum.GetValue<DamageData>("Enemy Boss Punch");
			}
			return __enemyBossPunch;
		}
	}

	protected static DamageData __enemyBulletNinjaStarDamage;
	public static DamageData EnemyBulletNinjaStarDamage
	{
		get
		{
			if (!__enemyBulletNinjaStarDamage)
			{
				__enemyBulletNinjaStarDamage = ScriptableEnum.GetValue<DamageData>("Enemy Bullet Ninja Star Damage");
			}
			return __enemyBulletNinjaStarDamage;
		}
	}

	protected static DamageData __enemyBulletPistolDamage;
	public static DamageData EnemyBulletPistolDamage
	{
		get
		{
			if (!__enemyBulletPistolDamage)
			{
				__enemyBulletPistolDamage = ScriptableEnum.GetValue<DamageData>("Enemy Bullet Pistol Damage");
			}
			return __enemyBulletPistolDamage;
		}
	}

	protected static DamageData __enemyBulletStapleDamage;
	public static DamageData EnemyBulletStapleDamage
	{
		get
		{
			if (!__enemyBulletStapleDamage)
			{
				__enemyBulletStapleDamage = ScriptableEnum.GetValue<DamageData>("Enemy Bullet Staple Damage");
			}
			return __enemyBulletStapleDamage;
		}
	}

	protected static DamageData __enemyBulletTaserDamage;
	public static DamageData EnemyBulletTaserDamage
	{
		get
		{
			if (!__enemyBulletTaserDamage)
			{
				__enemyBulletTaserDamage = ScriptableEnum.GetValue<DamageData>("Enemy Bullet Taser Damage");
			}
			return __enemyBulletTaserDamage;
		}
	}

	protected static DamageData __enemyDamage;
	public static DamageData EnemyDamage
	{
		get
		{
			if (!__enemyDamage)
			{
				__enemyDamage = ScriptableEnum.GetValue<DamageData>("Enemy Damage");
			}
			return __enemyDamage;
		}
	}

	protected static DamageData __enemyDamageBigGuy;
	public static DamageData EnemyDamageBigGuy
	{
		get
		{
			if (!__enemyDamageBigGuy)
			{
				__enemyDamageBigGuy = ScriptableEnum.GetValue<DamageData>("Enemy Damage Big Guy");
			}
			return __enemyDamageBigGuy;
		}
	}

	protected static DamageData __enemyHeadButtDamage;
	public static DamageData EnemyHeadButtDamage
	{
		get
		{
			if (!__enemyHeadButtDamage)
			{
				__enemyHeadButtDamage = ScriptableEnum.GetValue<DamageData>("Enemy HeadButt Damage");
			}
			return __enemyHeadButtDamage;
		}
	}

	protected static DamageData __enemyKickDamage;
	public static DamageData EnemyKickDamage
	{
		get
		{
			if (!__enemyKickDamage)
			{
				__enemyKickDamage = ScriptableEnum.GetValue<DamageData>("Enemy Kick Damage");
			}
			return __enemyKickDamage;
		}
	}

	protected static DamageData __enemyPunchDamageBigGuy;
	public static DamageData EnemyPunchDamageBigGuy
	{
		get
		{
			if (!__enemyPunchDamageBigGuy)
			{
				__enemyPunchDamageBigGuy = ScriptableEnum.GetValue<DamageData>("Enemy Punch Damage Big Guy");
			}
			return __enemyPunchDamageBigGuy;
		}
	}

	protected static DamageData __enemyShoulderChargeDamage;
	public static DamageData EnemyShoulderChargeDamage
	{
		get
		{
			if (!__enemyShoulderChargeDamage)
			{
				__enemyShoulderChargeDamage = ScriptableEnum.GetValue<DamageData>("Enemy Shoulder Charge Damage");
			}
			return __enemyShoulderChargeDamage;
		}
	}

	protected static DamageData __grenadeDamage;
	public static DamageData GrenadeDamage
	{
		get
		{
			if (!__grenadeDamage)
			{
				__grenadeDamage = ScriptableEnum.GetValue<DamageData>("Grenade Damage");
			}
			return __grenadeDamage;
		}
	}

	protected static DamageData __groinKickDamage;
	public static DamageData GroinKickDamage
	{
		get
		{
			if (!__groinKickDamage)
			{
				__groinKickDamage = ScriptableEnum.GetValue<DamageData>("Groin Kick Damage");
			}
			return __groinKickDamage;
		}
	}

	protected static DamageData __hadokenDamage;
	public static DamageData HadokenDamage
	{
		get
		{
			if (!__hadokenDamage)
			{
				__hadokenDamage = ScriptableEnum.GetValue<DamageData>("Hadoken Damage");
			}
			return __hadokenDamage;
		}
	}

	protected static DamageData __hammerDamage;
	public static DamageData HammerDamage
	{
		get
		{
			if (!__hammerDamage)
			{
				__hammerDamage = ScriptableEnum.GetValue<DamageData>("Hammer Damage");
			}
			return __hammerDamage;
		}
	}

	protected static DamageData __headButtDamage;
	public static DamageData HeadButtDamage
	{
		get
		{
			if (!__headButtDamage)
			{
				__headButtDamage = ScriptableEnum.GetValue<DamageData>("HeadButt Damage");
			}
			return __headButtDamage;
		}
	}

	protected static DamageData __headTorpedoDamage;
	public static DamageData HeadTorpedoDamage
	{
		get
		{
			if (!__headTorpedoDamage)
			{
				__headTorpedoDamage = ScriptableEnum.GetValue<DamageData>("HeadTorpedo Damage");
			}
			return __headTorpedoDamage;
		}
	}

	protected static DamageData __kickDamage;
	public static DamageData KickDamage
	{
		get
		{
			if (!__kickDamage)
			{
				__kickDamage = ScriptableEnum.GetValue<DamageData>("Kick Damage");
			}
			return __kickDamage;
		}
	}

	protected static DamageData __kickKneeDamage;
	public static DamageData KickKneeDamage
	{
		get
		{
			if (!__kickKneeDamage)
			{
				__kickKneeDamage = ScriptableEnum.GetValue<DamageData>("KickKnee Damage");
			}
			return __kickKneeDamage;
		}
	}

	protected static DamageData __punch100PalmsDamage;
	public static DamageData Punch100PalmsDamage
	{
		get
		{
			if (!__punch100PalmsDamage)
			{
				__punch100PalmsDamage = ScriptableEnum.GetValue<DamageData>("Punch 100Palms Damage");
			}
			return __punch100PalmsDamage;
		}
	}

	protected static DamageData __punchBothSidesDamage;
	public static DamageData PunchBothSidesDamage
	{
		get
		{
			if (!__punchBothSidesDamage)
			{
				__punchBothSidesDamage = ScriptableEnum.GetValue<DamageData>("Punch Both Sides Damage");
			}
			return __punchBothSidesDamage;
		}
	}

	protected static DamageData __punchDamage;
	public static DamageData PunchDamage
	{
		get
		{
			if (!__punchDamage)
			{
				__punchDamage = ScriptableEnum.GetValue<DamageData>("Punch Damage");
			}
			return __punchDamage;
		}
	}

	/// <summary>
	/// Like EnemyBossGroundPunch, this accessor's name and key have no Damage suffix.
	/// </summary>
	protected static DamageData __punchGroundSlam;
	public static DamageData PunchGroundSlam
	{
		get
		{
			if (!__punchGroundSlam)
			{
				__punchGroundSlam = ScriptableEnum.GetValue<DamageData>("Punch GroundSlam");
			}
			return __punchGroundSlam;
		}
	}

	protected static DamageData __punchShoryukenDamage;
	public static DamageData PunchShoryukenDamage
	{
		get
		{
			if (!__punchShoryukenDamage)
			{
				__punchShoryukenDamage = ScriptableEnum.GetValue<DamageData>("Punch Shoryuken Damage");
			}
			return __punchShoryukenDamage;
		}
	}

	protected static DamageData __punchSpinDamage;
	public static DamageData PunchSpinDamage
	{
		get
		{
			if (!__punchSpinDamage)
			{
				__punchSpinDamage = ScriptableEnum.GetValue<DamageData>("Punch Spin Damage");
			}
			return __punchSpinDamage;
		}
	}

	protected static DamageData __punchStrikeDamage;
	public static DamageData PunchStrikeDamage
	{
		get
		{
			if (!__punchStrikeDamage)
			{
				__punchStrikeDamage = ScriptableEnum.GetValue<DamageData>("Punch Strike Damage");
			}
			return __punchStrikeDamage;
		}
	}

	protected static DamageData __punchUppercutDamage;
	public static DamageData PunchUppercutDamage
	{
		get
		{
			if (!__punchUppercutDamage)
			{
				__punchUppercutDamage = ScriptableEnum.GetValue<DamageData>("Punch Uppercut Damage");
			}
			return __punchUppercutDamage;
		}
	}

	protected static DamageData __shoulderChargeDamage;
	public static DamageData ShoulderChargeDamage
	{
		get
		{
			if (!__shoulderChargeDamage)
			{
				__shoulderChargeDamage = ScriptableEnum.GetValue<DamageData>("Shoulder Charge Damage");
			}
			return __shoulderChargeDamage;
		}
	}

	protected static DamageData __slapDamage;
	public static DamageData SlapDamage
	{
		get
		{
			if (!__slapDamage)
			{
				__slapDamage = ScriptableEnum.GetValue<DamageData>("Slap Damage");
			}
			return __slapDamage;
		}
	}

	protected static DamageData __spinKickDamage;
	public static DamageData SpinKickDamage
	{
		get
		{
			if (!__spinKickDamage)
			{
				__spinKickDamage = ScriptableEnum.GetValue<DamageData>("Spin Kick Damage");
			}
			return __spinKickDamage;
		}
	}

	protected static DamageData __stampedeKickDamage;
	public static DamageData StampedeKickDamage
	{
		get
		{
			if (!__stampedeKickDamage)
			{
				__stampedeKickDamage = ScriptableEnum.GetValue<DamageData>("Stampede Kick Damage");
			}
			return __stampedeKickDamage;
		}
	}

	protected static DamageData __streetSweeperDamage;
	public static DamageData StreetSweeperDamage
	{
		get
		{
			if (!__streetSweeperDamage)
			{
				__streetSweeperDamage = ScriptableEnum.GetValue<DamageData>("Street Sweeper Damage");
			}
			return __streetSweeperDamage;
		}
	}

	protected static DamageData __thunderClapDamage;
	public static DamageData ThunderClapDamage
	{
		get
		{
			if (!__thunderClapDamage)
			{
				__thunderClapDamage = ScriptableEnum.GetValue<DamageData>("Thunder Clap Damage");
			}
			return __thunderClapDamage;
		}
	}


	/// <summary>
	/// These public fields are serialized and set per asset. Within this class, only isHeroDamage,
	/// baseDamage, sourceType, extraForce and alwaysDamageFacingDirection are read; the rest are
	/// read elsewhere.
	/// </summary>
	public bool isHeroDamage = true;
	public DamageType damageType = DamageType.Melee;
	public bool causeStutter = false;
	/// <summary>
	/// A value of zero makes GetDamage return zero at once, before any combo or passive bonus is
	/// added.
	/// </summary>
	public float baseDamage = 1f;
	public float range = 0.25f;
	public float velocitySpeedM = 1f;
	/// <summary>
	/// GetDamage only gives passive bonuses for Leg and Arm here; any other source type gets none.
	/// </summary>
	public DamageSourceType sourceType;

	public float explosionForce;

	/// <summary>
	/// Defaults to one unit along positive x. The direction-aware GetExtraForce discards the z
	/// component.
	/// </summary>
	public Vector3 extraForce = Vector3.right;

	public bool stun;

	public EffectSoundBank swishSound;

	public EffectSoundBank dealDamageToBodySound;

	public bool reduceFriction = false;

	public bool canBeOverridenByCounterDamage = false;

	public bool canDamageBothDirections = false;

	public bool alwaysDamageFacingDirection = false;
	public bool alwaysDamageOnContact = false;

	public bool special = false;

	public bool endDamagerWhenTravellingWrongDirection = false;

	/// <summary>
	/// Computes the damage an entry deals right now. The result is (baseDamage + combo bonus +
	/// passive bonus) * combo multiplier, where the combo and passive terms and the multiplier
	/// apply only to hero damage. Example for a hero Arm hit: baseDamage 2, ComboLevel 3.7 floors
	/// to 3, and one active upgrade with increasePunchDamage 1. That gives (2 + 3 + 1) = 6, times
	/// whatever GetDamageMultiplier returns; a multiplier of 1.5 would give 9.
	/// </summary>
	public float GetDamage()
	{
		// Zero base damage stays zero regardless of combo level or upgrades.
		if (baseDamage == 0) return 0;

		// With no combo counter present, the raw base value is returned, and passive upgrades are
		// skipped too, even for hero damage.
		if (!SingletonBehaviour<ComboCounter>.HasInstance)
		{ return baseDamage; }


		float passiveDamage = 0;

		// Without braces, this if applies only to the nested PassiveManager check, so
		// passiveDamage stays 0 for non-hero entries.
		if (isHeroDamage)
			if (SingletonBehaviour<PassiveManager>.HasInstance)
			{
				// Every active upgrade is visited and its kick or punch bonus added, so bonuses
				// from several upgrades stack.
				for (int i = 0; i < SingletonBehaviour<PassiveManager>.Instance.activePassiveUpgrades.Count; i++)
				{
					// Need to check whether it's a Leg or Arm attack first
					if (sourceType == DamageSourceType.Leg)
					{
						passiveDamage += SingletonBehaviour<PassiveManager>.Instance.activePassiveUpgrades[i].increaseKickDamage;
					}
					else if (sourceType == DamageSourceType.Arm)
					{
						passiveDamage += SingletonBehaviour<PassiveManager>.Instance.activePassiveUpgrades[i].increasePunchDamage;
					}
				}
			}
		// For non-hero entries both ternaries pick the neutral value, so the result reduces to
		// baseDamage; the combo counter is still known to exist here because of the earlier
		// HasInstance return.
		return (baseDamage + (isHeroDamage ? Mathf.Floor(SingletonBehaviour<ComboCounter>.Instance.ComboLevel) : 0) + passiveDamage) * (isHeroDamage ? SingletonBehaviour<ComboCounter>.Instance.GetDamageMultiplier() : 1);
	}

	/// <summary>
	/// Returns 1 plus the whole part of the combo level; for example, ComboLevel 2.9 gives 3. It
	/// reads the ComboCounter instance directly, so a combo counter must exist when it is called.
	/// </summary>
	public static int GetHeroDamage()
	{
		return 1 + Mathf.FloorToInt(SingletonBehaviour<ComboCounter>.Instance.ComboLevel);
	}

	/// <summary>
	/// Scales extraForce by 1 + 0.25 per whole combo level for hero damage. For example, ComboLevel
	/// 2 gives a factor of 1.5, turning the default (1, 0, 0) into (1.5, 0, 0). The combo branch of
	/// the ternary runs only for hero entries, so only those need a ComboCounter instance; non-hero
	/// entries get extraForce unchanged.
	/// </summary>
	public Vector3 GetExtraForce() { return extraForce + extraForce * (isHeroDamage ? Mathf.Floor(SingletonBehaviour<ComboCounter>.Instance.ComboLevel) * 0.25f : 0) ; }

	/// <summary>
	/// Direction-aware variant: builds the same 1 + 0.25-per-combo-level multiplier, but falls back
	/// to 1 when no combo counter exists. The x component is signed by the facing direction when
	/// alwaysDamageFacingDirection is set, and by the given direction otherwise; z is forced to 0.
	/// Example: extraForce (2, 1, 5), hero, ComboLevel 4, direction -1 and the flag off give a
	/// multiplier of 2, so the result is (-4, 2, 0).
	/// </summary>
	public Vector3 GetExtraForce(int facingDirection, int direction)
	{
		float multipler = 1 + (isHeroDamage && SingletonBehaviour<ComboCounter>.HasInstance? Mathf.Floor(SingletonBehaviour<ComboCounter>.Instance.ComboLevel) * .25f : 0);
		return new Vector3(extraForce.x * (alwaysDamageFacingDirection ? facingDirection : direction) * multipler,
			extraForce.y * multipler, 0); 
	}
}
