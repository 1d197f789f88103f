/*
 * Settings for one bandit event type: a chance out of 100 per camp, a duration and staged bandit
 * amounts. Each amount entry sets when it first appears, a city-wide cooldown, bandit count and
 * wanted level ranges, and weapon chances.
 */
using UnityEngine;
using AdvancedInspector;

[AdvancedInspector]
[System.Serializable]
public class BanditEvent {

	[Inspect]
	public BanditEventType type;

	[Inspect]
	[Tooltip("Chance x of 100 in every camp")]
	public int chance;

	[Inspect]
	[Tooltip("This event ends after that time")]
	public float eventTime;

	[Inspect]
	[Expandable]
	public BanditEventAmount[] banditAmounts;

	public override string ToString()
	{
		// Uses the event type's name as its text.
		return type.ToString();
	}
}

[System.Serializable]
public class BanditEventAmount {	
	[Tooltip("This amount apears first after x seconds of game time")]
	public float firstApearsAfter;
	[Tooltip("Cooldown (in seconds) of bandit events for the whole city")]
	public float banditCooldownAfter;
	public int banditsMin;
	public int banditsMax;
	/// <summary>
	/// Unlike the event's chance out of 100, these weapon chances run from 0 to 1.
	/// </summary>
	[Tooltip("Chance of getting a colt at spawn")]
	[Range(0f,1f)]
	public float ChanceForColt = 0;
	[Tooltip("Chance of getting a rifle at spawn")]
	[Range(0f,1f)]
	public float ChanceForRifle = 0;
	public int wantedLvLMin;
	public int wantedLvLMax;
}
