/*
 * Declares serializable, non-generic mask types by closing the generic ScriptableEnumMask over
 * DamageData and over OfficeArchitype.
 */
using System;
using UnityEngine;

[Serializable]
public class DamageDataMask : ScriptableEnumMask<DamageData>
{
	
}
[Serializable]
public class OfficeArchitypeMask : ScriptableEnumMask<OfficeArchitype>
{

}
