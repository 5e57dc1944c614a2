/*
 * Declares office archetypes as scriptable-enum assets, each holding an icon, starting health,
 * starting and common move lists, starting passives, unlock and promotion settings, a boss level
 * and description texts. Static accessors resolve the whole set and each named archetype through
 * ScriptableEnum lookups and cache the results in static fields. The class only holds this data;
 * nothing in it reads the instance fields.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Office Architype", menuName = "Scriptable Enum/Office Architype")]
public class OfficeArchitype : ScriptableEnum
{
	/// <summary>
	/// Filled once on first read of AllOfficeArchitypes. The null check means even an empty result
	/// is kept and never refreshed.
	/// </summary>
	protected static OfficeArchitype[] __allOfficeArchitypes;
	public static OfficeArchitype[] AllOfficeArchitypes
	{
		get
		{
			if (__allOfficeArchitypes == null)
			{
				__allOfficeArchitypes = ScriptableEnum.GetValues<OfficeArchitype>();
			}
			return __allOfficeArchitypes;
		}
	}
	/// <summary>
	/// Each named accessor below caches its lookup by string key. The negation test means a lookup
	/// that returns nothing is retried on every read until it succeeds.
	/// </summary>
	protected static OfficeArchitype __allMovesArchetype;
	public static OfficeArchitype AllMovesArchetype
	{
		get
		{
			if (!__allMovesArchetype)
			{
				__allMovesArchetype = ScriptableEnum.GetValue<OfficeArchitype>("All Moves Archetype");
			}
			return __allMovesArchetype;
		}
	}

	protected static OfficeArchitype __caffeineAddict;
	public static OfficeArchitype CaffeineAddict
	{
		get
		{
			if (!__caffeineAddict)
			{
				__caffeineAddict = ScriptableEnum.GetValue<OfficeArchitype>("Caffeine Addict");
			}
			return __caffeineAddict;
		}
	}

	protected static OfficeArchitype __conservative;
	public static OfficeArchitype Conservative
	{
		get
		{
			if (!__conservative)
			{
				__conservative = ScriptableEnum.GetValue<OfficeArchitype>("Conservative");
			}
			return __conservative;
		}
	}

	protected static OfficeArchitype __egoManiac;
	public static OfficeArchitype EgoManiac
	{
		get
		{
			if (!__egoManiac)
			{
				__egoManiac = ScriptableEnum.GetValue<OfficeArchitype>("Ego Maniac");
			}
			return __egoManiac;
		}
	}

	protected static OfficeArchitype __extrovert;
	public static OfficeArchitype Extrovert
	{
		get
		{
			if (!__extrovert)
			{
				__extrovert = ScriptableEnum.GetValue<OfficeArchitype>("Extrovert");
			}
			return __extrovert;
		}
	}

	protected static OfficeArchitype __handyman;
	public static OfficeArchitype Handyman
	{
		get
		{
			if (!__handyman)
			{
				__handyman = ScriptableEnum.GetValue<OfficeArchitype>("Handyman");
			}
			return __handyman;
		}
	}

	protected static OfficeArchitype __jogger;
	public static OfficeArchitype Jogger
	{
		get
		{
			if (!__jogger)
			{
				__jogger = ScriptableEnum.GetValue<OfficeArchitype>("Jogger");
			}
			return __jogger;
		}
	}

	protected static OfficeArchitype __slob;
	public static OfficeArchitype Slob
	{
		get
		{
			if (!__slob)
			{
				__slob = ScriptableEnum.GetValue<OfficeArchitype>("Slob");
			}
			return __slob;
		}
	}

	protected static OfficeArchitype __testingArchetype;
	public static OfficeArchitype TestingArchetype
	{
		get
		{
			if (!__testingArchetype)
			{
				__testingArchetype = ScriptableEnum.GetValue<OfficeArchitype>("Testing Archetype");
			}
			return __testingArchetype;
		}
	}

	protected static OfficeArchitype __theTemp;
	public static OfficeArchitype TheTemp
	{
		get
		{
			if (!__theTemp)
			{
				__theTemp = ScriptableEnum.GetValue<OfficeArchitype>("The Temp");
			}
			return __theTemp;
		}
	}

	protected static OfficeArchitype __weeb;
	public static OfficeArchitype Weeb
	{
		get
		{
			if (!__weeb)
			{
				__weeb = ScriptableEnum.GetValue<OfficeArchitype>("Weeb");
			}
			return __weeb;
		}
	}


	/// <summary>
	/// Serialized per asset; startingHealth defaults to 10 when an asset does not set it.
	/// </summary>
	public Sprite icon;
	public int startingHealth = 10;

	public List<CharacterMovementState> startingMoves;
	public List<CharacterMovementState> commonMoves;

	public List<PassiveCards> startingPassives;

	public bool unlocked;
	public bool isPromotionUnlock;
	public int promotionLevel;

	public int bossLevel;

	/// <summary>
	/// Both texts start as empty strings rather than null.
	/// </summary>
	public string description = "";
	public string lockedDescription = "";

	public bool avoidWorking;
}
