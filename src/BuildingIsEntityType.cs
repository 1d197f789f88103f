/*
 * A condition that succeeds when the building type's entityType equals the type configured on the
 * task.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if building is the entity type.")]
public class BuildingIsEntityType : BasicConditionalTask {
    public SharedObject buildingObject;
    public EntityType type;
    private Building building;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        // The type is a plain field, so each node instance compares against one fixed entity type.
        return building.BuildingType.entityType != type ? TaskStatus.Failure : TaskStatus.Success;
    }
}
