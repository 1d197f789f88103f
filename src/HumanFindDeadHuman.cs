using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find dead human.")]
public class HumanFindDeadHuman : BasicActionTask
{
	public SharedObject buildingObject;
	public SharedObject humanFoundObject;

	private Building building;

	public override void OnStart()
	{
		building = (Building)buildingObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		GameEntity gameEntity = WorldEventHandler.Instance.GetCreatures.Get().NearestDeadHuman(building.CachedTransform.position, building.BuildingType.cruisingRadius, building.linkedMainBuildingEntityId);
		if (gameEntity != null)
		{
			humanFoundObject.Value = gameEntity;
			return TaskStatus.Success;
		}
		// On failure the shared output keeps whatever it held before.
		return TaskStatus.Failure;
	}
}
