/*
 * Condition task that succeeds only when the building's type is marked as storage, caching the
 * building from the shared variable in OnStart.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Returns Success if building is storage building.")]
[TaskCategory("HoW")]
public class BuildingIsStorage : BasicConditionalTask{
    public SharedObject buildingObject;
    Building building;
	public override void OnStart(){
		building = (Building)buildingObject.Value;
	}
	public override TaskStatus TaskUpdate(){
		return (!building.BuildingType.isStorage) ? TaskStatus.Failure : TaskStatus.Success;
	}
}
