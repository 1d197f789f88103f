/*
 * A condition that succeeds when the building's type is marked isDefenseBuilding and fails
 * otherwise; the building comes from the shared variable at start.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if building is defense building.")]
public class BuildingIsDefenseBuilding : BasicConditionalTask {
    public SharedObject buildingObject;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        return building.BuildingType.isDefenseBuilding ? TaskStatus.Success : TaskStatus.Failure;
    }
}
