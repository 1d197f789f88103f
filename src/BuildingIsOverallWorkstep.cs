/*
 * Condition task comparing the overall work step of a 1-based work position against a fixed step.
 * The flags are read in the order isGreaterThen, isSmaller, isNot, and equality is the fallback.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("returns success if overall workstep matches.")]
[TaskCategory("HoW")]
public class BuildingIsOverallWorkstep : BasicConditionalTask{
    public SharedObject buildingObject;
    public SharedBool isNot;
    public SharedBool isGreaterThen;
    public SharedBool isSmaller;
    public SharedInt position;
    public int step;
    Building building;
	public override void OnStart(){
		building = (Building)buildingObject.Value;
	}
	public override TaskStatus TaskUpdate(){
		// This test includes the step itself: with step 5, an overallWorkStep of 5 succeeds here,
		// while in the isSmaller branch 5 fails and 4 succeeds.
		if (isGreaterThen.Value) {
			return (building.workPositions[position.Value - 1].overallWorkStep < step) ? TaskStatus.Failure : TaskStatus.Success;
		} else if (isSmaller.Value) {
			return (building.workPositions[position.Value - 1].overallWorkStep >= step) ? TaskStatus.Failure : TaskStatus.Success;
		} else if (isNot.Value) {
			return (building.workPositions[position.Value - 1].overallWorkStep == step) ? TaskStatus.Failure : TaskStatus.Success;
		} else {
			return (building.workPositions[position.Value - 1].overallWorkStep != step) ? TaskStatus.Failure : TaskStatus.Success;
		}
	}
}
