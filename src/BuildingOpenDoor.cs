/*
 * Action task that opens the cached building's door in a single tick and always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Opens the door of a building.")]
[TaskCategory("HoW")]
public class BuildingOpenDoor : BasicActionTask{
    public SharedObject buildingObject;
    Building building;
	public override void OnStart(){
		building = (Building)buildingObject.Value;
	}
	public override TaskStatus TaskUpdate(){
		building.OpenDoor();
		return TaskStatus.Success;
	}
}
