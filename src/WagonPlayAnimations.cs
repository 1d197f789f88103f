/*
 * Behavior tree action that plays all wagon animations when play is true and stops them when it is
 * false, then succeeds. The wagon is read once in OnAwake.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW/Wagon"), TaskDescription("Wagon Play Animations")]
public class WagonPlayAnimations : BasicActionTask {

    public SharedObject traderObject;

    public SharedBool play;

    private Wagon wagon;

    public WagonPlayAnimations() : base() {
    }

    public override void OnAwake() {
        this.wagon = (Wagon)this.traderObject.Value;
    }

    public override TaskStatus TaskUpdate() {
        if (this.play.Value) {
            this.wagon.PlayWagonAnimation();
        } else {
            this.wagon.StopWagonAnimation();
        }
        return TaskStatus.Success;
    }
}
