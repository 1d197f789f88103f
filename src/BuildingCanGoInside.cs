/*
 * A condition that succeeds when the building in the shared variable reports CanGoInside. It fails
 * when the building cannot be entered or when no building is set.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if building can entered.")]
public class BuildingCanGoInside : BasicConditionalTask {
    public SharedObject buildingObject;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        // An empty shared variable casts to a null Building; this guard turns that into Failure
        // instead of a null dereference.
        if (building == null) {
            return TaskStatus.Failure;
        }
        return building.CanGoInside ? TaskStatus.Success : TaskStatus.Failure;
    }
}
