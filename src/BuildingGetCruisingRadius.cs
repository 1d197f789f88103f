/*
 * Writes the building type's cruising radius plus an extra shared amount into a shared float, for
 * later range checks or movement.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Gets loadstep.")]
public class BuildingGetCruisingRadius : BasicActionTask {
    public SharedObject buildingObject;
    public SharedFloat radius;
    public SharedFloat additionalRadius;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        // For example, a cruisingRadius of 10 and an additionalRadius of 2.5 writes 12.5; a
        // negative additionalRadius shrinks the result.
        radius.Value = building.BuildingType.cruisingRadius + additionalRadius.Value;
        return TaskStatus.Success;
    }
}
