/*
 * Behavior task that disconnects the human from its cart and reports success in the same update.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Disconnect cart and return success")]
public class HumanDisconnectCart : BasicActionTask 
{
	public SharedObject humanObject;

	Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		human.DisconnectCart();
		return TaskStatus.Success;	
	}
}
