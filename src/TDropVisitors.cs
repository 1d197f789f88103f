using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Spawns laborers, builders and job-matched visitors around the building's drop point, according
/// to how many finished linked buildings and free jobs it has. Visitors for other jobs each get a
/// horse.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Drop visitors")]
public class TDropVisitors : BasicActionTask {

	public SharedObject buildingObject;
	public float spawnRadius;

	Building building;

	public override void OnStart(){
		building = (Building)buildingObject.Value;
	}

	public override TaskStatus TaskUpdate () {
		
		Vector3 dropPositionCenter = building.doorPosition.position;
		if(building.entityType == EntityType.TrainStation){
			dropPositionCenter = ((TrainStation)building).visitorDropPosition.position;
		}
		int linkedMainBuildingId = building.linkedMainBuildingEntityId;
		// A hall is its own main building, so visitors get linked to it directly.
		if(building.entityType == EntityType.Hall){
			linkedMainBuildingId = building.EntityId;
		}
		//Get all buildings linked to the main building
		int workingPlaces = 0;
		Dictionary<JobType, int> buildingJobs = new Dictionary<JobType, int>();
		foreach(Building b in WorldEventHandler.Instance.Buildings.Get()){
			// Each finished linked building counts as one working place for laborers and for
			// builders. Jobs with employeeId 0 are counted as free.
			if(b.linkedMainBuildingEntityId == linkedMainBuildingId && !b.Unfinished){
				workingPlaces++;
				foreach(HumanJob j in b.jobs){
					if(j.employeeId == 0){
						if(buildingJobs.ContainsKey(j.type)){
							buildingJobs[j.type] = buildingJobs[j.type] +1;
						}else{
							buildingJobs.Add(j.type, 1);
						}
					}
				}
			}
		}

		//Get all humans going to the main th
		List<Human> humansOfTh = new List<Human>();
		foreach(Human h in WorldEventHandler.Instance.Humans.Get()){
			if(h.homeTownEntityId == linkedMainBuildingId){
				humansOfTh.Add(h);
			}
		}

		//Search for unemployed humans
		int limitForSpawning = 5;
		List<Human> unemployedHumans = new List<Human>();
		for(int i=0;i<humansOfTh.Count;i++){
			if(humansOfTh[i].jobBuilding == null || humansOfTh[i].homeBuilding == null){
				unemployedHumans.Add(humansOfTh[i]);
			}
		}

		//Count all laborers
		int humansEmployed = 0;
		foreach(Human h in humansOfTh){
			if(h.Job == JobType.Laborer){
				humansEmployed++;
			}
		}
		// For 3 working places and 1 laborer, this spawns 2 laborers.
		int needSpawn = workingPlaces - humansEmployed;

		//Spawn laborer
		if((unemployedHumans.Count < limitForSpawning && needSpawn > 0) || (unemployedHumans.Count >= limitForSpawning && JobIsInHumanList(unemployedHumans, JobType.Laborer))){
			for (int i = 0; i < needSpawn; i++)
			{
				VisitorController.DropVisitor(EntityType.Laborer, RandomGroundPoint(dropPositionCenter, spawnRadius), linkedMainBuildingId);
			}
		}

		//Count all builders
		int humansBuildersOfTh = 0;
		foreach(Human h in humansOfTh){
			if(h.Job == JobType.Builder){
				humansBuildersOfTh++;
			}
		}
		int needBuilderSpawn = workingPlaces - humansBuildersOfTh;
		if((unemployedHumans.Count < limitForSpawning && needBuilderSpawn > 0) || (unemployedHumans.Count >= limitForSpawning && JobIsInHumanList(unemployedHumans, JobType.Builder))){
			for (int i = 0; i < needBuilderSpawn; i++)
			{
				VisitorController.DropVisitor(EntityType.Builder, RandomGroundPoint(dropPositionCenter, spawnRadius), linkedMainBuildingId);
			}
		}

		//Check for every job the amount of free jobs and search in the spawned humans objects for the specific job
		foreach(KeyValuePair<JobType, int> bj in buildingJobs){
			//count all humans at th by searching for the job
			int humansAtThForJob = 0;
			foreach(Human h in humansOfTh){
				if(h.Job == bj.Key){
					humansAtThForJob++;
				}
			}
			VisitorType vType = VisitorController.GetVisitorTypeByJobType(bj.Key);
			// For 4 free smith jobs and 1 smith already present, this spawns 3. Each spawn that
			// succeeds gets a new horse.
			int jobNeedSpawn = bj.Value - humansAtThForJob;
			if((unemployedHumans.Count < limitForSpawning && jobNeedSpawn > 0) || (unemployedHumans.Count >= limitForSpawning && JobIsInHumanList(unemployedHumans, bj.Key))){
				for (int i = 0; i < jobNeedSpawn; i++)
				{
					Human lastSpawn = VisitorController.DropVisitor(vType.humanType.entityType, RandomGroundPoint(dropPositionCenter, spawnRadius), linkedMainBuildingId);
					if(lastSpawn != null){
						Transform spawnedHorse = GameCreatures.CreateAnimal(EntityType.Horse);
						Horse horse = spawnedHorse.GetComponent<Horse>();
						CellObject2 co = GameUtils.ObjectPool.ListObjectPool<CellObject2>.Claim().Initialize(horse.animalType, 1, 0, spawnedHorse.position, Quaternion.identity, ProceduralMap.Instance.GetBiomByPoint(spawnedHorse.position));
						co.Place(horse);
						lastSpawn.SetHorse(horse);
					}
				}
			}
		}

		return TaskStatus.Success;
	}

	bool JobIsInHumanList(List<Human> humans, JobType type){
		for(int i=0;i<humans.Count;i++){
			if(humans[i].Job == type) return true;
		}
		return false;
	}

	// Get random ground point
	Vector3 RandomGroundPoint(Vector3 center, float radius){
		// Rejects points that lie close to buildings, have no ground within 100 units below, or
		// have no path to the center on graph 1, and retries with a radius 0.1 smaller. The
		// recursion stops once the radius reaches zero and then returns the last point tried.
		Vector3 groundPoint = GameUtils.RandomUtils.RandomPoint(center, radius);
		Pathfinding.NNInfoInternal info1 = AstarPath.active.graphs[1].GetNearest(center, Pathfinding.NNConstraint.Default);
		Pathfinding.NNInfoInternal info2 = AstarPath.active.graphs[1].GetNearest(groundPoint, Pathfinding.NNConstraint.Default);
		bool buildingsNear = Physics.OverlapSphere(groundPoint, 0.4f, 268538880).Length > 0;
		bool hasGround = Physics.Raycast(groundPoint, -Vector3.up, 100, 256);
		bool connected = Pathfinding.PathUtilities.IsPathPossible(info1.node, info2.node);
		if((buildingsNear || !hasGround || !connected) && radius > 0f){
			return RandomGroundPoint(center, radius-0.1f);
		}else{
			return groundPoint;
		}
	}
}
