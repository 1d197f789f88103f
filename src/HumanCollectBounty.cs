/*
 * Behavior task that tells the human in humanObject to collect its bounty and succeeds in the same
 * update.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("human collect bounty.")]
public class HumanCollectBounty : BasicActionTask 
{
	public SharedObject humanObject;

	Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		human.CollectBounty();
		return TaskStatus.Success;	
	}
}
