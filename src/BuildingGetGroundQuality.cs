/*
 * Copies the building's groundQuality value into a shared int and always succeeds, as long as the
 * building is set.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get quality of building ground")]
public class BuildingGetGroundQuality : BasicActionTask {
    public SharedObject buildingObject;
    public SharedInt quality;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        quality.Value = building.groundQuality;
        return TaskStatus.Success;
    }
}
