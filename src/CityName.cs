/*
 * Serializable wrapper for one city name; ToString returns it unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class CityName
{
	public string cityName;

	public CityName(string name)
	{
		cityName = name;
	}

	public override string ToString()
	{
		return cityName;
	}
}
