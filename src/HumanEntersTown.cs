/*
 * Conditional task that follows the human's entersTown flag on every update, succeeding while the
 * flag is set and failing otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human enters town.")]
public class HumanEntersTown : BasicConditionalTask 
{
	public SharedObject humanObject;
	Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		if(human.entersTown)
			return TaskStatus.Success;
		
		return TaskStatus.Failure;	
	}
}
