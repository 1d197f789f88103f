/*
 * Behavior tree action that calls StopMoving on the unit and always succeeds. The unit is read
 * once in OnAwake, so later changes to unitObject are not seen.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Unit"), TaskDescription("Stop unit")]
public class UnitStopMoving : BasicActionTask {

    public SharedObject unitObject;

    private Unit unit;

    public UnitStopMoving() : base() {
    }

    public override void OnAwake() {
        this.unit = (Unit)this.unitObject.Value;
    }

    public override TaskStatus TaskUpdate() {
        this.unit.StopMoving();
        return TaskStatus.Success;
    }
}
