/*
 * Action task that applies one repair tick to the building and passes on the result of Repair,
 * failing when it returns false.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Set one repairtick to building.")]
[TaskCategory("HoW")]
public class BuildingRepairTick : BasicActionTask{
    public SharedObject buildingObject;
    Building building;
	public override void OnStart(){
		building = (Building)buildingObject.Value;
	}
	public override TaskStatus TaskUpdate(){
        if (!building.Repair())
            return TaskStatus.Failure;
		return TaskStatus.Success;
	}
}
