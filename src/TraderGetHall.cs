/*
 * Behavior tree action that copies the trader's toHall into a shared variable so other tasks can
 * target it; it always succeeds, even if toHall is null.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Get Hall from Trader")]
public class TraderGetHall : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject traderObject;
    public BehaviorDesigner.Runtime.SharedObject resultBuildingObject;

    private TraderWagon wagon;

    public override void OnStart() {
        wagon = (TraderWagon)traderObject.Value;
    }

    public override TaskStatus TaskUpdate() {
        resultBuildingObject.Value = wagon.toHall;
        return TaskStatus.Success;
    }
}
