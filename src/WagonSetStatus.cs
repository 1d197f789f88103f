/*
 * Behavior tree action that writes its configured status onto the wagon and succeeds. Trailprint
 * and Wagon.Update read this status, so setting Moving here turns on trail emission and lets a
 * selected wagon draw its path.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW/Wagon"), TaskDescription("Set status of wagon")]
public class WagonSetStatus : BasicActionTask {

    public SharedObject wagonObject;

    public UnitStatus status;

    private Wagon wagon;

    public WagonSetStatus() : base() {
    }

    public override void OnAwake() {
        this.wagon = (Wagon)this.wagonObject.Value;
    }

    public override TaskStatus TaskUpdate() {
        this.wagon.status = this.status;
        return TaskStatus.Success;
    }
}
