/*
 * Restores the human's transport, choosing the path by its merged transport. If a merged transport
 * exists that did not come from a transport, both transports are restored together. Otherwise a
 * merged transport that came from a transport is dropped, and the cancel type is set to
 * RestoreAfterCancel, before the plain restore.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Restore transport from Human.")]
public class HumanRestoreTransport : BasicActionTask
{
    public SharedObject humanObject;
    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (human.currentTransport.mergedTransport != null && human.currentTransport.mergedTransport.isFromTransport == false)
        {
            human.RestoreBothTransport();
        }
        else
        {
            if (human.currentTransport.mergedTransport != null && human.currentTransport.mergedTransport.isFromTransport)
            {
                human.currentTransport.mergedTransport = null;
                human.currentTransport.CancelType = TransportCancelType.RestoreAfterCancel;
            }
            human.RestoreTransport();
        }
        return TaskStatus.Success;
    }
}
