/*
 * Behavior tree action that copies the wagon's fire station into a shared variable for other
 * tasks; it always succeeds, even when GetFireStation returns null.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Find fire station")]
public class FireWagonGetFireStation : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject wagonObject;
    public BehaviorDesigner.Runtime.SharedObject resultBuilding;

    private FireWagon wagon;

    public override void OnStart() {
        wagon = (FireWagon)wagonObject.Value;
    }

    public override TaskStatus TaskUpdate() {
        resultBuilding.Value = wagon.GetFireStation();
        return TaskStatus.Success;
    }
}
