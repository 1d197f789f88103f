/*
 * Finds the nearest building of a given type in the human's home town, optionally only finished
 * ones. It writes the building to nearestBuilding, or clears it when none exists.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;

[TaskCategory("HoW")]
[TaskDescription("Find the nearest building by type.")]
public class HumanFindNearestBuilding : BasicActionTask
{
	public SharedObject humanObject;

	public EntityType type;

	public SharedObject nearestBuilding;

	public SharedBool onlyfinished;

	private Human human;

	private Building nearestBuildingTmp;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		float nearestDistance = 0f;
		nearestBuildingTmp = null;
		// The registry filters by type, home town and the finished flag; the loop ranks only by
		// distance.
		List<Building> buildings = WorldEventHandler.Instance.GetBuildings.Get().ByEntityType(type, human.homeTownEntityId, onlyfinished.Value);
		for (int i = 0; i < buildings.Count; i++)
		{
			float distance = UnityEngine.Vector3.Distance(human.RawCachedTransform.position, buildings[i].CachedTransform.position);
			// Zero means "no building yet", so the first building listed is always taken before
			// distances are compared.
			if (nearestDistance == 0f || nearestDistance > distance)
			{
				nearestBuildingTmp = buildings[i];
				nearestDistance = distance;
			}
		}
		if (nearestBuildingTmp != null)
		{
			nearestBuilding.Value = nearestBuildingTmp;
			return TaskStatus.Success;
		}
		// Clearing the output keeps a stale building from an earlier run from being used.
		nearestBuilding.Value = null;
		return TaskStatus.Failure;
	}
}
