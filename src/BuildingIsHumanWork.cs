/*
 * A condition that succeeds when the building in the shared variable is the workplace of the given
 * human. The workplace is looked up through the world event handler by employee.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns success if building is humans work place")]
public class BuildingIsHumanWork : BasicConditionalTask {
    public SharedObject humanObject;
    public SharedObject buildingObject;
    private Human human;
    private Building building;
    public override void OnStart() {
        human = (Human)humanObject.Value;
        building = (Building)buildingObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        // This is a reference comparison. If the lookup returns null and no building is set, null
        // equals null and the task returns Success.
        if (building == WorldEventHandler.Instance.GetBuildingWithEmployeeId.Send(human)) {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
