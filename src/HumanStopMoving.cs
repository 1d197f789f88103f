/*
 * Calls StopMoving(false) on the human cached in OnStart and returns Success.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Human StopMoving")]
public class HumanStopMoving : BasicActionTask
{
	public SharedObject humanObject;

	private Human human;


	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		human.StopMoving(false);

		return TaskStatus.Success;
	}
}
