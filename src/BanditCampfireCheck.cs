/*
 * Behavior-tree action that casts the shared object to BanditCampfire on start and calls its
 * CheckBandits on every update, returning Success unconditionally.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;

[TaskCategory("HoW")]
[TaskDescription("Start bandit event")]
public class BanditCampfireCheck : BasicActionTask
{
	public SharedObject campfireObject;

	private BanditCampfire campfire;
	
	public override void OnStart()
	{
		this.campfire = (BanditCampfire)this.campfireObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		this.campfire.CheckBandits();
		return TaskStatus.Success;
	}
}
