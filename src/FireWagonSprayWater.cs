/*
 * Behavior tree action that passes the shared show flag to the wagon's SprayWater, so the same
 * task can be set up with true or false; it always succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Spray water")]
public class FireWagonSprayWater : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject wagonObject;
    public BehaviorDesigner.Runtime.SharedBool show;

    private FireWagon wagon;

    public override void OnStart() {
        wagon = (FireWagon)wagonObject.Value;
    }

    public override TaskStatus TaskUpdate() {
        wagon.SprayWater(show.Value);
        return TaskStatus.Success;
    }
}
