/*
 * A serializable pair of a Population value and an amount.
 */
using UnityEngine;

[System.Serializable]
public class BuildingPopulation {
	public Population population;
	public int amount;
}
