/*
 * Writes the shared bool into the human's isWorking flag and succeeds; the human is cached in
 * OnStart.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set human isWorking")]
public class HumanSetWorking : BasicActionTask 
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
		human.isWorking = value.Value;

		return TaskStatus.Success;
	}
}
