/*
 * Copies the rotation of the building's inner house position transform into a shared quaternion
 * and returns Success.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get rotation of inside point of building")]
public class BuildingGetInsidePointRotation : BasicActionTask {
    public SharedObject buildingObject;
    public SharedQuaternion resultRotation;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        // The rotation is read on each update, so it follows any change to the transform between
        // runs.
        resultRotation.Value = building.innerHousePosition.rotation;
        return TaskStatus.Success;
    }
}
