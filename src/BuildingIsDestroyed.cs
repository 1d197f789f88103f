/*
 * A condition that succeeds while the building reports IsDestroyed and fails otherwise; there is
 * no null guard, so a building must be set.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if building is destroyed.")]
public class BuildingIsDestroyed : BasicConditionalTask {
    public SharedObject buildingObject;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        return building.IsDestroyed ? TaskStatus.Success : TaskStatus.Failure;
    }
}
