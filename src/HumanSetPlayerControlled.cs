/*
 * Passes the shared bool to the human's SetPlayerControlled on each update and succeeds; the human
 * is cached once in OnStart.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set controll of human")]
public class HumanSetPlayerControlled : BasicActionTask 
{
	public SharedObject humanObject;
	public SharedBool value;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		human.SetPlayerControlled(value.Value);

		return TaskStatus.Success;
	}
}
