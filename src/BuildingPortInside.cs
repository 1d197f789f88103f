/*
 * Condition task that succeeds when the building type has portInsideFromDoor set, with the
 * building cached from the shared variable in OnStart.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Returns Success if building is port inside building.")]
[TaskCategory("HoW")]
public class BuildingPortInside : BasicConditionalTask{
    public SharedObject buildingObject;
    Building building;
	public override void OnStart(){
		building = (Building)buildingObject.Value;
	}
	public override TaskStatus TaskUpdate(){
		return !building.BuildingType.portInsideFromDoor ? TaskStatus.Failure : TaskStatus.Success;
	}
}
