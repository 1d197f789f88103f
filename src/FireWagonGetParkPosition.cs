/*
 * Behavior tree action that stores the wagon's park position from GetParkPosition in a shared
 * Vector3 so other tasks in the tree can read it; it always succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Find fire in town")]
public class FireWagonGetParkPosition : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject wagonObject;
    public BehaviorDesigner.Runtime.SharedVector3 resultPosition;

    private FireWagon wagon;

    public override void OnStart() {
        wagon = (FireWagon)wagonObject.Value;
    }

    public override TaskStatus TaskUpdate() {
        resultPosition.Value = wagon.GetParkPosition();
        return TaskStatus.Success;
    }
}
