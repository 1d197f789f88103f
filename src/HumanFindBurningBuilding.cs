/*
 * Behavior task that finds the burning building nearest to the human among the buildings returned
 * for the human's home town, and stores it in buildingFound.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find burning building in town")]
public class HumanFindBurningBuilding : BasicActionTask 
{
	public SharedObject humanObject;
	public SharedObject buildingFound;

	Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{

		
		var foundBuildings = WorldEventHandler.Instance.GetBuildingsByMainBuilding.Send.Invoke(human.homeTownEntityId);

		if(foundBuildings.Count == 0)
			return TaskStatus.Failure;
		
		float distance = 0;
		Building buildingFound = null;

		for(int fb=0;fb<foundBuildings.Count;fb++)
		{
			// Only burning buildings count. The nearest one wins, and a distance of 0 means
			// nothing has been picked yet.
			if(!foundBuildings[fb].IsOnFire )
				continue;
			float newDistance = Vector3.Distance(foundBuildings[fb].CachedTransform.position, human.CachedTransform.position);
			if(distance == 0 || distance > newDistance)
			{
				buildingFound = foundBuildings[fb];
				distance = newDistance;
			}
		}
		// The task also fails when nothing in the town is burning, which leaves buildingFound
		// unchanged.
		if(buildingFound == null)
			return TaskStatus.Failure;
		
		this.buildingFound.Value = buildingFound;
		return TaskStatus.Success;
	}
}
