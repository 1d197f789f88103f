/*
 * A condition that succeeds when the building reports IsFull. It fails when there is still room or
 * when the shared variable holds no building.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if building is full.")]
public class BuildingIsFull : BasicConditionalTask {
    public SharedObject buildingObject;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        // A null building gives Failure before IsFull is read.
        if (building == null) {
            return TaskStatus.Failure;
        }
        return building.IsFull ? TaskStatus.Success : TaskStatus.Failure;
    }
}
