/*
 * Behavior tree condition that succeeds only once the unit's path agent reports its path as
 * calculated. A missing agent, a missing path or an unfinished calculation all give Failure.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns success if units path calculated")]
public class UnitPathCalculated : BasicConditionalTask {

    public BehaviorDesigner.Runtime.SharedObject unitObject;

    private Unit unit;

    public UnitPathCalculated() {
    }

    public override void OnStart() {
        // The unit is read from the shared object each time the task starts.
        this.unit = (Unit)this.unitObject.Value;
    }

    public override TaskStatus TaskUpdate() {
        if (this.unit.CachedAIPathAgent == null || this.unit.CachedAIPathAgent.GetPath() == null) {
            return TaskStatus.Failure;
        }
        if (this.unit.CachedAIPathAgent.PathCalculated()) {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
