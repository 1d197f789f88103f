/*
 * Advances a building's construction by one step through Building.Build, using the building read
 * from the shared variable at task start.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Set one buildtick to building.")]
public class BuildingBuildTick : BasicActionTask {
    public SharedObject buildingObject;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        // A false result from Build is passed on as Failure so the tree can branch on it; true
        // gives Success.
        if (!building.Build()) {
            return TaskStatus.Failure;
        }
        return TaskStatus.Success;
    }
}
