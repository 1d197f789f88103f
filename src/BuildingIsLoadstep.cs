/*
 * Condition task comparing the load step of one building work position against a fixed step, with
 * flags choosing the comparison. OnStart caches the building from the shared variable, and
 * TaskUpdate reads workPositions at the 1-based position on each tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("returns success if workstep matches.")]
[TaskCategory("HoW")]
public class BuildingIsLoadstep : BasicConditionalTask{
    public SharedObject buildingObject;
    public SharedBool isNot;
    public SharedBool isEqualsAndAbove;
    public SharedBool isEqualsAndLower;
    public SharedInt position;
    public int step;
    Building building;
	public override void OnStart(){
		building = (Building)buildingObject.Value;
	}
	public override TaskStatus TaskUpdate(){
		// The flags are checked in this order, so isEqualsAndLower wins if several are set; with
		// step 3, a loadStep of 3 or 2 succeeds and 4 fails.
		if (isEqualsAndLower != null && isEqualsAndLower.Value) {
			return (building.workPositions[position.Value - 1].loadStep > step) ? TaskStatus.Failure : TaskStatus.Success;
		} else if (isEqualsAndAbove != null && isEqualsAndAbove.Value) {
			return (building.workPositions[position.Value - 1].loadStep < step) ? TaskStatus.Failure : TaskStatus.Success;
		} else if (isNot.Value) {
			return (building.workPositions[position.Value - 1].loadStep == step) ? TaskStatus.Failure : TaskStatus.Success;
		} else {
			return (building.workPositions[position.Value - 1].loadStep != step) ? TaskStatus.Failure : TaskStatus.Success;
		}
	}
}
