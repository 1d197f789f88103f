/*
 * Behavior-tree action that brings new visitors to a hall's town while homes are free. Each update
 * scans the finished buildings linked to the hall and tallies job slots, free home slots per
 * population and occupied houses. It then makes one random roll per remaining spawn allowance, and
 * the chance of success falls as the hall's Crime rises. Each dropped visitor uses one free home
 * slot and gets a horse while free horse positions remain. The spawn count lasts for the whole
 * run; below the cap, high crime posts a cooldown-limited message naming the city.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using PathologicalGames;


[TaskCategory("HoW")]
[TaskDescription("Drop Hall visitors")]
public class HallHumanSpawner : BasicActionTask {

	public SharedObject buildingObject;
	/// <summary>
	/// Radius around the hall door inside which visitors are placed on the ground.
	/// </summary>
	public float spawnRadius;
	/// <summary>
	/// Cap on visitors dropped during one run of the task, checked against spawnedHumans.
	/// </summary>
	public SharedInt maxHumanSpawn;

	private Hall building;
	private int horseFreePositions;
	/// <summary>
	/// Per job type, the job slots in linked buildings that have no employee; rebuilt each update.
	/// </summary>
	private Dictionary<JobType, int> freeJobs = new Dictionary<JobType, int>() ;
	private Dictionary<JobType, int> joblessHumans = new Dictionary<JobType, int>() ;
	/// <summary>
	/// Per job type, every job slot in linked buildings, filled or not; rebuilt each update and
	/// used as the candidate list in SpawnRandomHuman.
	/// </summary>
	private Dictionary<JobType, int> allJobs = new Dictionary<JobType, int>() ;
	/// <summary>
	/// Free home slots per population, with a key for every entry of GameCreatures.gc.populations.
	/// </summary>
	private Dictionary<Population, int> freeHomes = new Dictionary<Population, int>() ;
	private List<Human> humansInTown = new List<Human>() ;
	/// <summary>
	/// Visitors dropped since OnStart, counted by both TaskUpdate and SpawnRandomHuman.
	/// </summary>
	private int spawnedHumans;

	public override void OnStart () {
		building = (Hall)buildingObject.Value;
		spawnedHumans = 0;
		// Seed a zero for every population so the indexer reads and increments later never hit a
		// missing key.
		freeHomes.Clear();
		for (int i = 0; i < GameCreatures.gc.populations.Length; i++) {
			freeHomes.Add (GameCreatures.gc.populations[i], 0);
		}
	}

	public override TaskStatus TaskUpdate()
	{
		Vector3 dPos = building.doorPosition.position; 
		int eId = building.EntityId;
		int houseAmount = 0;
		int totalHomeless = 0;
		int totalOccupied = 0;
		
		freeJobs.Clear();
		allJobs.Clear();
		List<Building> bList = WorldEventHandler.Instance.Buildings.Get();
		foreach (Building b in bList) {
			// Only finished buildings linked to this hall are counted.
			if (b.linkedMainBuildingEntityId == building.EntityId && b.Unfinished == false) {
				houseAmount++;
				for (int s = 0; s < b.jobs.Length; s++) {
					// Empty job slots are skipped, so they appear in neither tally.
					if (b.jobs[s].type == JobType.None) {
						continue;
					}
					if (allJobs.ContainsKey(b.jobs[s].type)) {
						allJobs[b.jobs[s].type] = allJobs[b.jobs[s].type] + 1;
					} else {
						allJobs.Add (b.jobs[s].type, 1);
					}
					// An employeeId of 0 marks an unfilled job.
					if (b.jobs[s].employeeId == 0) {
						if (freeJobs.ContainsKey(b.jobs[s].type)) {
							freeJobs[b.jobs[s].type] = freeJobs[b.jobs[s].type] + 1;
						} else {
							freeJobs.Add (b.jobs[s].type, 1);
						}
					}
				}
				int homeslots = b.FreeHomeSlots();
				if (homeslots > 0) {
					totalHomeless += homeslots;
					// Hotel rooms count as homes for the first population. Other buildings credit
					// the first population whose homeBuildings list their type, so a type listed
					// by two populations counts only for the earlier one.
					if (b is Hotel) {
						freeHomes[GameCreatures.gc.populations[0]] = freeHomes[GameCreatures.gc.populations[0]] + homeslots;
					} else {
						for (int i = 0; i < GameCreatures.gc.populations.Length; i++) {
							if (IsInBuildingTypeArray (GameCreatures.gc.populations[i].homeBuildings, b.BuildingType)) {
								freeHomes[GameCreatures.gc.populations[i]] = freeHomes[GameCreatures.gc.populations[i]] + homeslots;
								break;
							}
						}
					}
				}
				if (b.inhabitants.Length > 0) {
					totalOccupied++;
				}
			}
		}

		// Recounted every update, so a new visitor gets a horse only while this count lasts.
		horseFreePositions = WorldEventHandler.Instance.GetBuildings.Get().CountFreeOccupiePosition(OccupiedType.Horse, building.CachedTransform.position, true, building.EntityId);
		// Visitors arrive only when the hall reports no homeless and the first population has a
		// free home slot.
		if (building.GetHomelessAmount() == 0 && freeHomes[GameCreatures.gc.populations[0]] > 0) {
			// Example: maxHumanSpawn 5 with 2 already spawned gives 3 rolls this update.
			int allowedVisitors = maxHumanSpawn.Value - spawnedHumans;
			for (int i = 0; i < allowedVisitors; i++) {
				float random = Random.value;
				// GetCrimeValue is the chance of a spawn: with Crime 0.75 it is 0.25, so a roll of
				// 0.6 skips this attempt.
				if (random > GetCrimeValue()) {
					continue;
				}
				// Each visitor uses one free home slot, and the loop stops once none remain.
				if (totalHomeless > 0) {
					Human human = VisitorController.DropVisitor(EntityType.Laborer, building.RandomGroundPoint(dPos, spawnRadius, -0.1f, 0.4f, 2.0f), eId);
					// When DropVisitor returns null, nothing is counted and the slot stays free.
					if (human != null) {
						human.entersTown = true;
						if (horseFreePositions != 0) {
							building.AddHorse (human);
							horseFreePositions--;
						}
						spawnedHumans++;
						totalHomeless--;
					}
				} else {
					break;
				}
			}
			
		}
		// Reaching the cap ends the update before the crime message is considered.
		if (spawnedHumans >= maxHumanSpawn.Value) {
			return TaskStatus.Success;
		}
		if (totalHomeless > 0 || spawnedHumans == 0) {
			// A value under 0.3 means Crime above 0.7. The cooldown key includes the entity id, so
			// each hall gets its own cooldown.
			if (GetCrimeValue() < 0.3f) {
				if (!GameMessages.OnCooldown("cityCrimeNoSpawn" + building.EntityId.ToString())) {
					GameMessages.AddMessage(string.Format(I2.Loc.ScriptLocalization.Get("messages/ingame/crime_nospawn"), building.cityName), building, "res_icon_sheriff");
					GameMessages.SetCooldown("cityCrimeNoSpawn" + building.EntityId.ToString(), 600f);
				}
			}
		}
		return TaskStatus.Success;
	}

	/// <summary>
	/// True when any living human in the list holds the given job.
	/// </summary>
	private bool JobIsInHumanList (List<Human> humans, JobType type)
	{
		for (int i = 0; i < humans.Count; i++) {
			if (humans[i].IsDead == false && humans[i].Job == type) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Inverse of the hall's Crime with a floor of 0.1: Crime 0.2 gives 0.8, and Crime 0.95 gives
	/// 0.1.
	/// </summary>
	private float GetCrimeValue()
	{
		float val = 1f - building.Crime;
		if (val < 0.1f) {
			return 0.1f;
		}
		return val;
	}

	/// <summary>
	/// Weighted random pick. Builder and Laborer get weight 2, and each job type in allJobs gets
	/// weight 1 if its population has a free home and is not locked.
	/// </summary>
	private void SpawnRandomHuman()
	{
		ShuffleBag<JobType> bag = new ShuffleBag<JobType>();
		bag.AddValue(JobType.Builder, 2);
		bag.AddValue(JobType.Laborer, 2);
		foreach (KeyValuePair<JobType, int> pair in allJobs) {
			VisitorType jobVisitorType = VisitorController.GetVisitorTypeByJobType(pair.Key);
			if (freeHomes[jobVisitorType.humanType.population] == 0) {
				continue;
			}
			if (GameCreatures.IsPopulationLocked(jobVisitorType.humanType.population)) {
				continue;
			}
			bag.AddValue(pair.Key, 1);
		}
		VisitorType visitorType = VisitorController.GetVisitorTypeByJobType(bag.GetValue());
		// No visitor is dropped when currentAmount times the crime value rounds down below 1; for
		// example, 3 × 0.25 = 0.75 gives 0.
		int amount = Mathf.FloorToInt (visitorType.currentAmount * GetCrimeValue());
		if (amount < 1) {
			return;
		}
		// The home slot is reserved before the drop.
		freeHomes[visitorType.humanType.population] = freeHomes[visitorType.humanType.population] - 1;
		Human human = VisitorController.DropVisitor(visitorType.humanType.entityType, building.RandomGroundPoint(building.doorPosition.position, spawnRadius, -0.1f, 0.4f, 2.0f), building.EntityId);
		human.entersTown = true;
		spawnedHumans++;
		if (horseFreePositions != 0) {
			building.AddHorse (human);
			horseFreePositions--;
		}

	}

	private bool IsInBuildingTypeArray (BuildingType[] array, BuildingType type)
	{
		for (int i = 0; i < array.Length; i++) {
			if (array[i] == type) {
				return true;
			}
		}
		return false;
	}
}
