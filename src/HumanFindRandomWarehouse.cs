/*
 * Picks a random finished storage building in the human's home town and writes it to the shared
 * buildingFound variable. OnStart caches the human and empties the candidate list, and TaskUpdate
 * then fills it from town buildings of the Storage and StorageBig types.
 */
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Returns success and return warehouse.")]
public class HumanFindRandomWarehouse : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
		// The candidate list is a reused field, so clearing it here keeps warehouses from an
		// earlier run out of this run's draw.
		this.warehouses.Clear();
	}

	public override TaskStatus TaskUpdate()
	{
		List<Building> list = GameBuildings.gb.ByEntityType(this.human.homeTownEntityId, true, new EntityType[]
		{
			EntityType.Storage,
			EntityType.StorageBig
		});

		if (list.Count == 0) return TaskStatus.Failure;

		for (int i = 0; i < list.Count; i++) {
			// Buildings that are still under construction, or that have no storage, never enter
			// the draw.
			if (list[i].Unfinished || !list[i].HasStorage) continue;
			
			this.warehouses.Add(list[i]);
		}

		if (this.warehouses.Count == 0) return TaskStatus.Failure;

		// The int overload of Random.Range excludes its upper bound, so with 3 candidates the
		// index is 0, 1 or 2.
		this.buildingFound.Value = this.warehouses[UnityEngine.Random.Range(0, this.warehouses.Count)];

		return TaskStatus.Success;
	}

	public SharedObject humanObject;
	public SharedObject buildingFound;

	private Human human;
	private List<Building> warehouses = new List<Building>();
}
