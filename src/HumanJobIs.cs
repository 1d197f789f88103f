/*
 * Compares the human's current job type with the job set on the task and succeeds only on
 * equality. The human is read from the shared object once in OnStart.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Returns Success if human job is equals.")]
public class HumanJobIs : BasicConditionalTask
{
    public SharedObject humanObject;
    public JobType job;

    private Human human;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        return human.Job != job ? TaskStatus.Failure : TaskStatus.Success;
    }

    public override void OnReset ()
    {
    }
}
