/*
 * A check that succeeds when the human from the shared variable is the employee of the building's
 * first job entry, and fails otherwise.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Is human first worker in job list?")]
public class BuildingHumanIsFirstWorker : BasicActionTask {
    public SharedObject buildingObject;
    public SharedObject humanObject;
    private Building building;
    private Human human;
    public override void OnStart() {
        building = (Building)buildingObject.Value;
        human = (Human)humanObject.Value;
    }
    public override TaskStatus TaskUpdate() {
        // Only jobs[0] is compared, by entity id. An empty jobs collection throws here instead of
        // returning Failure.
        if (building.jobs[0].employeeId == human.EntityId) {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
