/*
 * Calls RemoveTransport on the human cached in OnStart and succeeds in the same update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Remove transport from Human.")]
public class HumanRemoveTransport : BasicActionTask
{
    public SharedObject humanObject;
    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        human.RemoveTransport();
        return TaskStatus.Success;
    }
}
