/*
 * Copies the building's productionIdx into a shared int on each update and returns Success.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get productionIdx of building")]
public class BuildingGetProductionIdx : BasicActionTask {
    public SharedObject buildingObject;
    public SharedInt resultIdx;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        resultIdx.Value = building.productionIdx;
        return TaskStatus.Success;
    }
}
