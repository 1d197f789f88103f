/*
 * Behavior tree action that calls the settler's Settle to found the hall at its chosen spot; it
 * always succeeds, even when Settle returns early without building.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns success if settler can settle down")]
public class SettlerSettleDown : BasicActionTask {
    public BehaviorDesigner.Runtime.SharedObject settlerObject;

    private SettlerWagon settler;

    public override void OnStart() {
        settler = (SettlerWagon)settlerObject.Value;
    }

    public override TaskStatus TaskUpdate() {
        settler.Settle();
        return TaskStatus.Success;
    }
}
