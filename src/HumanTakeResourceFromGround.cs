/*
 * Takes the transport's amount from the world's ground resources, keyed by the transport's FromId,
 * and makes the human carry it. If the take fails, the task logs a warning, removes the human's
 * transport and fails. Carrying is set only after a successful take.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Take resource from ground")]
public class HumanTakeResourceFromGround : BasicActionTask
{
    public SharedObject humanObject;
    public SharedSystemObject transportObject;

    private Human human;
    private Building building;
    private GameTransport transport;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
        transport = (GameTransport)transportObject.Value;         
    }

    public override TaskStatus TaskUpdate()
    {
        if (!WorldEventHandler.Instance.GetGroundResources.Get().TakeResource(transport.FromId, transport.Amount))
        {
            Debug.LogWarning("Can't pickup from ground with transport. Not enough storage on ground! (Maybe transport bug). Transport: " + human.currentTransport);
            human.RemoveTransport();
            return TaskStatus.Failure;
        }

        human.SetCarryResource(transport.ResourceEntityType, transport.Amount, true);

        return TaskStatus.Success;
    }
}
