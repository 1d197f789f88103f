/*
 * Behavior tree action that stores this object's Wagon component in the shared wagon variable
 * once, on awake; each update then just succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Wagon")]
[TaskDescription("Setup all variables for the wagon")]
public class SetupWagon : BasicActionTask {
    public BehaviorDesigner.Runtime.SharedObject wagon;

    public override void OnAwake() {
        wagon.Value = GetComponent<Wagon>();
    }

    public override TaskStatus TaskUpdate() {
        return TaskStatus.Success;
    }
}
