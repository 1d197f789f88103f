/*
 * Succeeds when the human reports JobAreaIsSet and fails otherwise. The human is resolved from the
 * shared object once when the task starts.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Returns Success if human area set.")]
public class HumanPatrolAreaIsSet : BasicConditionalTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        if (human.JobAreaIsSet) {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
