/*
 * Behavior tree action that puts out a building's fire: each update subtracts fireReduce from its
 * FireLevel.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Extinct fire")]
public class FireWagonExtincFire : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject buildingObject;
    public BehaviorDesigner.Runtime.SharedFloat fireReduce;

    private Building building;

    public override void OnStart() {
        building = (Building) buildingObject.Value;
    }

    public override TaskStatus TaskUpdate() {
        building.FireLevel -= fireReduce.Value;
        // Returning Running keeps the task ticking, so the reduction repeats every update until
        // IsOnFire turns false.
        return building.IsOnFire ? TaskStatus.Running : TaskStatus.Success;
    }
    
}
