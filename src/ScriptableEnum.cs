/*
 * All enabled ScriptableEnum assets go into one static list shared by every subclass, so values
 * can be listed by type or found by type and asset name. Disabled assets drop out, and a missing
 * name returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ScriptableEnum : ScriptableObject
{
	static readonly List<ScriptableEnum> _values = new List<ScriptableEnum>();

	public static T GetValue<T>(string name) where T : ScriptableEnum
	{
		foreach (ScriptableEnum value in _values)
		{
			if (value is T t && value.name == name)
				return t;
		}
		return null;
	}

	public static T[] GetValues<T>() where T : ScriptableEnum
	{
		List<T> values = new List<T>();
		foreach (ScriptableEnum value in _values)
		{
			if (value is T t)
				values.Add(t);
		}
		return values.ToArray();
	}

	void OnEnable()
	{
		if (!_values.Contains(this))
			_values.Add(this);
	}

	void OnDisable()
	{
		_values.Remove(this);
	}
}
