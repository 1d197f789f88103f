/*
 * Serializable settings for one animal event: its animal type, percent chance, first appearance
 * time, cooldown and spawn count range.
 */
using UnityEngine;

[System.Serializable]
public class AnimalEvent {

	public AnimalType type;
	public int percentChance;
	[Tooltip("This amount apears first after x seconds of game time")]
	public float firstApearsAfter;
	[Tooltip("Cooldown (in seconds) of bandit events for the whole city")]
	public float cooldownAfter;
	public int spawnMin;
	public int spawnMax;
}
