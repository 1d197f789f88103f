/*
 * A condition that succeeds while the building reports missing build-up resources and fails
 * otherwise; the building is read from the shared variable at task start.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if building has missing build upresses.")]
public class BuildingBuildUpResMissing : BasicConditionalTask {
    public SharedObject buildingObject;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        // There is no null check here, unlike some sibling conditions, so buildingObject must hold
        // a Building.
        if (building.BuildUpResourcesMissing) {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
