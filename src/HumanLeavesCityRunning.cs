/*
 * A narrower check than the plain leaving test: it succeeds only when leavesTownRunning is set,
 * and ignores leavesTown.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Returns Success if human leaves city running.")]
public class HumanLeavesCityRunning : BasicConditionalTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        return !human.leavesTownRunning ? TaskStatus.Failure : TaskStatus.Success;
    }
}
