/*
 * Behavior task that makes the human drop what it carries, passing removeTransport so the
 * transport can be removed explicitly, and succeeds at once.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Drop the humans carrying.")]
public class HumanDropCarry : BasicActionTask 
{
	public SharedObject humanObject;

	[Tooltip("Explecit remove a transport (used For Robbery)")]
	public SharedBool removeTransport;

	Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		human.DropCarry(removeTransport.Value);
		return TaskStatus.Success;	
	}
}
