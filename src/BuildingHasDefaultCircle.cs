/*
 * A condition that succeeds when the building's type has defaultCircleOnBuilding set. It fails
 * when the flag is off or the shared variable holds no building.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if building has default circle.")]
public class BuildingHasDefaultCircle : BasicConditionalTask {
    public SharedObject buildingObject;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        if (building == null) {
            return TaskStatus.Failure;
        }
        // The null check above means this line only runs with a building whose type flag decides
        // the result.
        return building.BuildingType.defaultCircleOnBuilding ? TaskStatus.Success : TaskStatus.Failure;
    }
}
