/*
 * A condition that succeeds when the building's type has onlyGetStorageWhileWorkerIsInside set. It
 * fails when the flag is off or no building is set.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if building type has onlyGetStorageWhileWorkerIsInside checked.")]
public class BuildingGetStorageWhileWorker : BasicConditionalTask {
    public SharedObject buildingObject;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        // The null check comes first, so the short-circuit && never reads BuildingType from a
        // missing building.
        if (building != null && building.BuildingType.onlyGetStorageWhileWorkerIsInside) {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
