using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find the nearest farm animal in town.")]
public class HumanFindFarmAnimal : BasicActionTask
{
	public SharedObject humanObject;

	public EntityType[] filter;

	public SharedObject nearestEntity;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// Only farms in the human's home town are searched, and each building is cast to
		// AnimalFarm, so the list must hold only AnimalFarm buildings.
		List<Building> list = GameBuildings.gb.AnimalFarmsInTown(human.homeTownEntityId);
		FarmAnimal farmAnimal = null;
		float num = 0f;
		foreach (Building item in list)
		{
			AnimalFarm animalFarm = (AnimalFarm)item;
			for (int i = 0; i < animalFarm.farmAnimals.Count; i++)
			{
				FarmAnimal farmAnimal2 = animalFarm.farmAnimals[i];
				// The range check uses the job position and the job building's cruising radius, so
				// a human without a job building cannot run this task.
				if (farmAnimal2.IsDead || farmAnimal2.IsOccupied() || !GameUtils.VectorUtils.PointInRadius(human.JobPosition, human.jobBuilding.BuildingType.cruisingRadius, farmAnimal2.CachedTransform.position))
				{
					continue;
				}
				// An empty or null filter accepts every farm animal type.
				if (filter != null && filter.Length > 0)
				{
					bool matched = false;
					for (int j = 0; j < filter.Length; j++)
					{
						if (filter[j] == farmAnimal2.entityType)
						{
							matched = true;
						}
					}
					if (!matched)
					{
						continue;
					}
				}
				float num2 = Vector3.Distance(human.CachedTransform.position, farmAnimal2.CachedTransform.position);
				if (num == 0f || num2 < num)
				{
					farmAnimal = farmAnimal2;
					num = num2;
				}
			}
		}
		// Written even when null, so a failed search also clears the previous result.
		nearestEntity.Value = farmAnimal;
		if (nearestEntity.Value == null)
		{
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
