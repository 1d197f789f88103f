/*
 * Condition that succeeds when the human's transport has a resource type and amount that
 * GameManager.ResourceIsBagwalk accepts.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if transport is equal with bagwalk resource.")]
public class HumanTransportIsBagWalk : BasicConditionalTask
{
	public SharedObject humanObject;
	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}
		
	public override TaskStatus TaskUpdate()
	{
        // A null transport or one with TransportId -1 fails without asking GameManager.
        if (human.currentTransport == null || human.currentTransport.TransportId == -1)
        {
            return TaskStatus.Failure;
        }

        if (GameManager.ResourceIsBagwalk(human.currentTransport.ResourceEntityType, human.currentTransport.Amount))
        {
            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
	}
}
