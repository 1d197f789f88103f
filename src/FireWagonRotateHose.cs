/*
 * Behavior tree action that turns the wagon's hose toward the shared target position and returns
 * Success on the same update, so the tree never waits on this task.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Find fire in town")]
public class FireWagonRotateHose : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject wagonObject;
    public BehaviorDesigner.Runtime.SharedVector3 targetPosition;

    private FireWagon wagon;

    public override void OnStart() {
        wagon = (FireWagon)wagonObject.Value;
    }
    
    public override TaskStatus TaskUpdate() {
        wagon.RotateHoseToPosition(targetPosition.Value);
        return TaskStatus.Success;
    }
}
