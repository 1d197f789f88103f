/*
 * ScriptableObject asset holding the serializable array of party entries.
 */
using System;
using UnityEngine;

[Serializable]
public class PartyNameList : ScriptableObject
{
	public PartyName[] names;
}
