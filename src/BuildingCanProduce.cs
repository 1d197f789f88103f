/*
 * A condition that succeeds when the building reports CanProduce. It fails when the building
 * cannot produce or when the shared variable holds no building.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if building can produce.")]
public class BuildingCanProduce : BasicConditionalTask {
    public SharedObject buildingObject;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        // A null building, from an unset shared variable, gives Failure before the property is
        // read.
        if (building == null) {
            return TaskStatus.Failure;
        }
        return building.CanProduce ? TaskStatus.Success : TaskStatus.Failure;
    }
}
