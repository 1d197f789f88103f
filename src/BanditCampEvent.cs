/*
 * Inspector-editable settings for bandit camp events: first appearance time, a city-wide cooldown,
 * a camp cap per hall, a building range of 1 to 5, and the defenders' count, weapon chances and
 * cooldown.
 */
using UnityEngine;
using AdvancedInspector;

[AdvancedInspector]
[System.Serializable]
public class BanditCampEvent {

	[Inspect]
	[Tooltip("This amount apears first after x seconds of game time")]
	public float firstApearsAfter;

	[Inspect]
	[Tooltip("Cooldown (in seconds) of bandit camp events for the whole city")]
	public float cooldown;

	[Inspect]
	[Tooltip("Max camps per hall at this time")]
	public int maxCamps;

	[Inspect]
	[Range(1,5)]
	public int minBuildings;
	[Inspect]
	[Range(1,5)]
	public int maxBuildings;

	[Inspect]
	public int maxDefenders;

	/// <summary>
	/// These chances are probabilities from 0 to 1, not percentages.
	/// </summary>
	[Inspect]
	[Tooltip("Chance of getting a colt at spawn")]
	[Range(0f,1f)]
	public float DefenderChanceForColt = 0;

	[Inspect]
	[Tooltip("Chance of getting a rifle at spawn")]
	[Range(0f,1f)]
	public float DefenderChanceForRifle = 0;

	[Inspect]
	[Tooltip("Cooldown (in seconds) of bandit camp defenders")]
	public float defenderCooldown;

}
