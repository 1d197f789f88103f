/*
 * Succeeds when either leavesTown or leavesTownRunning is set on the human, and fails only when
 * both flags are clear.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory ("HoW")]
[TaskDescription ("Returns Success if human comes into city (horse or foot).")]
public class HumanLeavesCity : BasicConditionalTask
{
    public SharedObject humanObject;

    private Human human;

    public override void OnStart ()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate ()
    {
        return !human.leavesTown && !human.leavesTownRunning ? TaskStatus.Failure : TaskStatus.Success;
    }
}
