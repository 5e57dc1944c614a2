/*
 * A serializable, empty generic class over a ScriptableEnum type parameter.
 */
using System;

[Serializable]
public class ScriptableEnumMask<T> where T : ScriptableEnum
{

}
