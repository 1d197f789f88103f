/*
 * Calls SpawnBlood on the human cached in OnStart and returns Success after the call.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("spawn blood on human")]
public class HumanSpawnBlood : BasicActionTask
{
	public SharedObject humanObject;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}
		
	public override TaskStatus TaskUpdate()
	{
		human.SpawnBlood();
		
		return TaskStatus.Success;
	}
}
