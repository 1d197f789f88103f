/*
 * Succeeds when the human has a job type, is not already hired, and GetNearestFreeJob finds a free
 * job of that type.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Returns Success if a job in town exists.")]
public class HumanJobExists : BasicConditionalTask
{
    private Human human;

    public override void OnStart ()
    {
        // The human is taken from the component on this task's object, not from a shared variable.
        human = this.GetComponent<Human> ();
    }

    public override TaskStatus TaskUpdate ()
    {
        if (human.Job == JobType.None || human.hired) {
            return TaskStatus.Failure;
        }
        return human.GetNearestFreeJob (human.Job) != null ? TaskStatus.Success : TaskStatus.Failure;
    }

    public override void OnReset ()
    {
    }
}
