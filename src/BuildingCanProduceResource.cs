/*
 * A condition that succeeds when the building can produce the configured resource type. It fails
 * when it cannot or when no building is set.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if building can produce a resource.")]
public class BuildingCanProduceResource : BasicConditionalTask {
    public SharedObject buildingObject;
    /// <summary>
    /// Fixed in the task's inspector rather than shared, so each node instance checks one resource
    /// type.
    /// </summary>
    public ResourceType type;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        if (building == null) {
            return TaskStatus.Failure;
        }
        // A null building is already handled above, so only the CanProduceResource answer decides
        // the result here.
        return building.CanProduceResource(type) ? TaskStatus.Success : TaskStatus.Failure;
    }
}
