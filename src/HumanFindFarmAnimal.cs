/*
 * Collects the nearest living, unoccupied farm animal from every animal farm in the human's home
 * town. An animal counts only if it lies within the job building's cruising radius around the job
 * position. An optional type filter can narrow the choice further.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find the nearest farm animal in town.")]
public class HumanFindFarmAnimal : BasicActionTask
{
	public SharedObject humanObject;

	/// <summary>
	/// A null or empty filter accepts every animal type.
	/// </summary>
	public EntityType[] filter;

	public SharedObject nearestEntity;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		List<Building> farms = GameBuildings.gb.AnimalFarmsInTown(human.homeTownEntityId);
		FarmAnimal result = null;
		float nearestDistance = 0f;
		foreach (Building building in farms)
		{
			AnimalFarm animalFarm = (AnimalFarm)building;
			for (int i = 0; i < animalFarm.farmAnimals.Count; i++)
			{
				FarmAnimal farmAnimal = animalFarm.farmAnimals[i];
				// The range test is centred on the job position, but the distance ranking below
				// uses the human's current position.
				if (farmAnimal.IsDead || farmAnimal.IsOccupied() || !GameUtils.VectorUtils.PointInRadius(human.JobPosition, human.jobBuilding.BuildingType.cruisingRadius, farmAnimal.CachedTransform.position))
				{
					continue;
				}
				if (filter != null && filter.Length > 0)
				{
					bool matched = false;
					// The loop keeps going after a match; a single hit is enough to keep the
					// animal.
					for (int j = 0; j < filter.Length; j++)
					{
						if (filter[j] == farmAnimal.entityType)
						{
							matched = true;
						}
					}
					if (!matched)
					{
						continue;
					}
				}
				float distance = Vector3.Distance(human.CachedTransform.position, farmAnimal.CachedTransform.position);
				// Zero marks "no candidate yet", so the first qualifying animal is always taken.
				if (nearestDistance == 0f || distance < nearestDistance)
				{
					result = farmAnimal;
					nearestDistance = distance;
				}
			}
		}
		nearestEntity.Value = result;
		if (nearestEntity.Value == null)
		{
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
