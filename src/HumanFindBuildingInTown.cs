/*
 * Behavior task that finds the building of the configured entity type in the human's home town
 * that is closest to the human, skipping burning ones, and stores it in buildingFound.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find building in town")]
public class HumanFindBuildingInTown : BasicActionTask 
{
	public SharedObject humanObject;
	public EntityType type;
	public SharedObject buildingFound;

	Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		var foundBuildings = GameBuildings.gb.ByEntityType(type, human.homeTownEntityId, true);

		if(foundBuildings.Count == 0)
			return TaskStatus.Failure;
		
		float distance = 0;
		Building buildingFound = null;

		for(int fb=0;fb<foundBuildings.Count;fb++)
		{
			if(foundBuildings[fb].IsOnFire)
				continue;
			float newDistance = Vector3.Distance(foundBuildings[fb].CachedTransform.position, human.CachedTransform.position);
			// A distance of 0 means nothing has been picked yet, so the first building that is not
			// burning is always taken, and later ones replace it only when strictly closer.
			if(distance == 0 || distance > newDistance)
			{
				buildingFound = foundBuildings[fb];
				distance = newDistance;
			}
		}
		// The task fails here when every building found is on fire.
		if(buildingFound == null)
			return TaskStatus.Failure;
		
		this.buildingFound.Value = buildingFound;
		return TaskStatus.Success;	
	}
}
