/*
 * Condition task testing whether the work step of a 1-based work position equals the fixed step,
 * or differs from it when isNot is set.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("returns success if workstep matches.")]
[TaskCategory("HoW")]
public class BuildingIsWorkstep : BasicConditionalTask{
    public SharedObject buildingObject;
    public SharedBool isNot;
    public SharedInt position;
    public int step;
    Building building;
	public override void OnStart(){
		building = (Building)buildingObject.Value;
	}
	public override TaskStatus TaskUpdate(){
		// isNot only inverts the outcome: with step 2, a workStep of 2 succeeds normally and fails
		// under isNot.
		if(isNot.Value){
			return (building.workPositions[position.Value-1].workStep == step) ? TaskStatus.Failure : TaskStatus.Success;
		}else{
			return (building.workPositions[position.Value-1].workStep != step) ? TaskStatus.Failure : TaskStatus.Success;
		}
	}
}
