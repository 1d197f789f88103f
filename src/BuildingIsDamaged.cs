/*
 * A condition that succeeds when the building in the shared variable reports IsDamaged. It fails
 * when the building is undamaged or no building is set.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if building is damaged.")]
public class BuildingIsDamaged : BasicConditionalTask {
    public SharedObject buildingObject;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        if (building == null) {
            return TaskStatus.Failure;
        }
        // The earlier null check turns an unset shared variable into Failure instead of an
        // exception here.
        return building.IsDamaged ? TaskStatus.Success : TaskStatus.Failure;
    }
}
