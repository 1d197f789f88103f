/*
 * A condition that compares one work position's workStep with a fixed step. It succeeds when the
 * step is greater, or when it is at most the step if isNot is set.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("returns success if workstep matches.")]
public class BuildingIsAboveWorkstep : BasicConditionalTask {
    public SharedObject buildingObject;
    public SharedBool isNot;
    public SharedInt position;
    public int step;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        // With step 3, a workStep of 4 gives Failure when isNot is set and Success when it is not;
        // a workStep of 3 gives the reverse. position is 1-based.
        if (isNot.Value) {
            return building.workPositions[position.Value - 1].workStep > step ? TaskStatus.Failure : TaskStatus.Success;
        }
        return building.workPositions[position.Value - 1].workStep <= step ? TaskStatus.Failure : TaskStatus.Success;
    }
}
