/*
 * Reads the load step of one work position, chosen by a 1-based index, into a shared int.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Gets loadstep.")]
public class BuildingGetLoadstep : BasicActionTask {
    public SharedObject buildingObject;
    public SharedInt position;
    public SharedInt step;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        // A position of 1 reads workPositions[0]. A value of 0, or one above the array length,
        // throws instead of failing.
        step.Value = building.workPositions[position.Value - 1].loadStep;
        return TaskStatus.Success;
    }
}
