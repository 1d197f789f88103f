/*
 * Finds the first building in the human's home town, other than the human's own home, that has the
 * needed resource available for consumption. It stores that building in buildingFound. The result
 * is the first match in list order, not the nearest one.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Returns success and the building with the needed resource if available.")]
public class HumanFindResourceInTown : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		List<Building> buildings = WorldEventHandler.Instance.GetBuildings.Get().ByTownId(this.human.homeTownEntityId);
		
		for (int i = 0; i < buildings.Count; i++) {
			
			// The human's own home is skipped, so the resource is always looked for elsewhere.
			if (this.human.homeBuilding != null && this.human.homeBuilding == buildings[i]) {
				continue;
			}
			
			// Returns on the first hit, so later buildings are never checked even if they are
			// closer.
			if (buildings[i].ResourceIsAvailable(this.neededResource.Value, SlotType.ForConsumption, false)) {
				this.buildingFound.Value = buildings[i];
				return TaskStatus.Success;
			}
		}

		return TaskStatus.Failure;
	}

	public SharedObject humanObject;
	public SharedGameResource neededResource;
	public SharedObject buildingFound;
	
	private Human human;
}
