/*
 * Behavior task that kills the human, sets the goDie flag and copies withBlood into goDieBlood so
 * later tasks can choose the death variant; it succeeds at once.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Set goDie, set the animation and return success when finished.")]
public class HumanDie : BasicActionTask 
{
	public SharedObject humanObject;

	public SharedBool goDie;
	public SharedBool withBlood;
	public SharedBool goDieBlood;


	Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		human.Die();
		goDie.Value = true;
		goDieBlood.Value = withBlood.Value;
		return TaskStatus.Success;	
	}
}
