/*
 * A condition that succeeds once the building is no longer Unfinished. It fails while construction
 * is still in progress or when no building is set.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if building is build up.")]
public class BuildingIsFinished : BasicConditionalTask {
    public SharedObject buildingObject;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        if (building == null) {
            return TaskStatus.Failure;
        }
        // The Unfinished flag is inverted here: true gives Failure and false gives Success.
        return building.Unfinished ? TaskStatus.Failure : TaskStatus.Success;
    }
}
