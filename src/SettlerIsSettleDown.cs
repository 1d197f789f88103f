/*
 * Behavior tree condition that reports the settler's settleDown flag: Success after a settle spot
 * was chosen and before it is used or cancelled, Failure otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns success if settler can settle down")]
public class SettlerIsSettleDown : BasicConditionalTask {
    public BehaviorDesigner.Runtime.SharedObject settlerObject;

    private SettlerWagon settler;

    public override void OnStart() {
        settler = (SettlerWagon)settlerObject.Value;
    }

    public override TaskStatus TaskUpdate() {
        return !settler.settleDown ? TaskStatus.Failure : TaskStatus.Success;
    }
}
