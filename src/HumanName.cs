/*
 * Serializable first and last name pair. ToString joins them with a single space.
 */
using System;
using UnityEngine;

[Serializable]
public class HumanName
{
	public string firstName;

	public string lastName;

	public HumanName(string first, string last)
	{
		firstName = first;
		lastName = last;
	}

	public override string ToString()
	{
		return firstName + " " + lastName;
	}
}
