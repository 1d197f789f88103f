/*
 * Condition that succeeds when the human's transport matches any listed resource in both entity
 * type and amount.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if transport is equal on of the resources.")]
public class HumanTransportIsGameResource : BasicConditionalTask
{
	public SharedObject humanObject;
	public SharedGameResource[] resources;
	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}
		
	public override TaskStatus TaskUpdate()
	{
		if (!human.HasTransport)
		{
			return TaskStatus.Failure;
		}

        var rt = human.currentTransport;

		// An empty resources array skips the loop and returns Failure.
		for (int i = 0; i < resources.Length; i++)
		{
			// Amounts are compared exactly, so a carried amount of 5 matches only a listed 5, not
			// a 10.
			if (rt.ResourceEntityType.Equals(resources[i].Value.ResourceType.entityType) && rt.Amount == resources[i].Value.Amount)
			{
				return TaskStatus.Success;
			}
		}

		return TaskStatus.Failure;
	}
}
