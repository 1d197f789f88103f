/*
 * Serializable data for tribe camps: per-level prefab placements, objects, member cap and time to
 * the next level, plus event timing, tribe limits and starting mood.
 */
using DarkTonic.MasterAudio;
using PathologicalGames;
using UnityEngine;

[System.Serializable]
public class IndianCampLevel {
	public IndianPrefabMap[] prefabs;
	public GameObject[] objects;
	public int maxTribeMembers;
	public float timeToNextLevel;
}

[System.Serializable]
public class IndianPrefabMap {
	public int position;
	public GameObject prefab;
	public int templateIdx;
}

[System.Serializable]
public class IndianEvent {
	[Tooltip("This amount apears first after x seconds of game time")]
	public float firstApearsAfter;
	[Tooltip("Cooldown (in seconds) of gangs")]
	public float cooldown;
	[Tooltip("Max tribes at this time")]
	public int maxTribes;
	[Range(0f,1f)]
	public float startMood;
}
