/*
 * ScriptableObject asset holding the serializable array of city names.
 */
using System;
using UnityEngine;

[Serializable]
public class CityNameList : ScriptableObject
{
	public CityName[] cityNames;
}
