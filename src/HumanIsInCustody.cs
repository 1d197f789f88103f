/*
 * Condition that takes the Human from humanObject in OnStart and returns Success on each update
 * while inCustody is set, and Failure otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns Success if the human is in custody.")]
public class HumanIsInCustody : BasicConditionalTask
{
	public BehaviorDesigner.Runtime.SharedObject humanObject;
	
	private Human human;
	
	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
        if (human.inCustody)
		{
			return TaskStatus.Success;
		}
		else
		{
			return TaskStatus.Failure;
		}
	}
}
