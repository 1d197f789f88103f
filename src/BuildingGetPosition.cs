/*
 * Stores the building's current world position, taken from its cached transform, in a shared
 * Vector3 and succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get position of building")]
public class BuildingGetPosition : BasicActionTask {
    public SharedObject buildingObject;
    public SharedVector3 resultPosition;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        // The position is read on each update, not in OnStart, so a moved building reports its new
        // location.
        resultPosition.Value = building.CachedTransform.position;
        return TaskStatus.Success;
    }
}
