/*
 * Serializable party entry with a name and type. Members sums its male and female member name
 * lists.
 */
using System;
using UnityEngine;

[Serializable]
public class PartyName
{
	public string name;

	public GamePartyType type;

	public HumanName[] membersMale;

	public HumanName[] membersFemale;

	public int Members
	{
		get
		{
			return membersMale.Length + membersFemale.Length;
		}
	}
}
