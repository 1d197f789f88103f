/*
 * Calls ReleaseFromPrison on the human cached in OnStart and succeeds in the same update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Release human from prison.")]
public class HumanReleaseFromPrison : BasicActionTask
{
    public SharedObject humanObject;
    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.ReleaseFromPrison();
        return TaskStatus.Success;
    }
}
