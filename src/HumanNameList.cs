/*
 * ScriptableObject asset holding separate male and female name arrays.
 */
using System;
using UnityEngine;

[Serializable]
public class HumanNameList : ScriptableObject
{
	public HumanName[] maleNames;

	public HumanName[] femaleNames;
}
