/*
 * Behavior task that makes the human drop its carry, passing false as the transport removal flag,
 * and succeeds in the same update.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Drop resource on the ground.")]
public class HumanDropTransport : BasicActionTask 
{
	public SharedObject humanObject;
	public SharedSystemObject transportObject;

	Human human;
	GameTransport transport;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
		transport = (GameTransport)transportObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		human.DropCarry(false);
		return TaskStatus.Success;	
	}
}
