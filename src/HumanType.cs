/*
 * Inspector-edited settings for one human profession: population, job, stance, resource and job
 * item templates, weapon chances with accuracy curves, salary, spawn counts and cooldown, schedule
 * hours and need rates. Besides the data, it supplies a localized profession name, a lookup of a
 * job item template by its item, and a spawn cooldown check against in-game time.
 */
using UnityEngine;
using I2.Loc;

[System.Serializable]
public class HumanType : CreatureType {
	public Population population;
	public JobType jobType;
	public HumanStance defaultStance;
	public HumanResourceTemplate[] resourceTemplates;
	public HumanJobItemTemplate[] jobItems;

	[Tooltip("Human consumes only in freetime. Useful for jobs like doctor which needs to stay in the building")]
	public bool onlyConsumeAtFreetime;
	[Tooltip("Sleeptime. Start from value (0-24h)")]
	[Range(0, 24)]
	public int sleepTimeStartFrom;
	[Tooltip("Chance of getting a colt at spawn")]
	[Range(0, 1)]
	public float ChanceForColt;
	public AnimationCurve HumanColtAccuracyCurve;
	public AnimationCurve AnimalColtAccuracyCurve;
	[Tooltip("Chance of getting a rifle at spawn")]
	[Range(0, 1)]
	public float ChanceForRifle;
	public AnimationCurve HumanRifleAccuracyCurve;
	public AnimationCurve AnimalRifleAccuracyCurve;
	public int defaultSalary;
	[Tooltip("Patrol radius of humans with no job building like gunslinger")]
	public float patrolRadius;
	[Tooltip("Spawn amount when start wagon disappears")]
	public int spawnAtStart;
	[Tooltip("Spawn amount when a wagon disappears after the first hall")]
	public int spawnAfterStart;
	public bool canLookForAJob = true;
	public bool isNPC;
	public bool showInDropDown = true;
	public bool canChangeJob = true;
	public bool addBehaviorAI = true;
	[Tooltip("Cooldown after spawn")]
	public float cooldownSpawnTime;
	[HideInInspector]
	public float lastSpawnTime;
	[Tooltip("0-24h")]
	[Range(0, 24)]
	public int freeTimeStart = 15;
	[Tooltip("0-24h")]
	[Range(0, 24)]
	public int freeTimeEnd = 6;
	[Tooltip("Sleeptime. End from value (0-24h)")]
	[Range(0, 24)]
	public int sleepTimeStartEnd = 3;
	[Tooltip("Sleeptime. Start from value (0-24h)")]
	[Range(0, 24)]
	public int sleepTimeEndFrom = 6;
	[Tooltip("Sleeptime. End from value (0-24h)")]
	[Range(0, 24)]
	public int sleepTimeEndEnd = 8;
	[Tooltip("Hunger loss per tick")]
	public float hungerTick = .001f;
	[Tooltip("Eat amount per tick")]
	public float eatTick = .005f;
	[Tooltip("The multiplicator for the crime buffer time. Some humans a less effected by lack of needs like the lawman")]
	public float bufferTimeMultiplicator = 1f;
	public bool hireAtStart = true;
	public bool CanDropWeapon = true;
	public bool needJobBuilding = true;

	/// <summary>
	/// Builds the localization key from the lower-cased job type name, so a job type Xyz looks up
	/// human/professions/xyz.
	/// </summary>
	public string TranslatedName {
		get {
			return ScriptLocalization.Get("human/professions/" + jobType.ToString().ToLower());
		}
	}

	/// <summary>
	/// Linear scan that returns the first template whose jobItem matches, or null if none match.
	/// With duplicate entries, the earliest one wins.
	/// </summary>
	public HumanJobItemTemplate GetJobItemTemplateByJobItem(JobItem item) {
		for (int i = 0; i < jobItems.Length; i++) {
			if (item == jobItems[i].jobItem) {
				return jobItems[i];
			}
		}

		return null;
	}

	public bool IsOnCooldown {
		get {
			// The comparison is strict. For example, lastSpawnTime 100 and cooldown 30 give true
			// at time 120 and false from time 130 on.
			if (lastSpawnTime + cooldownSpawnTime > GameManager.InGameTimeGone) {
				return true;
			} else {
				return false;
			}
		}
	}
}
