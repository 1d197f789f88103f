/*
 * Behavior-tree action that caches a BanditCampfire from a shared variable on start, then calls
 * CampIsActive each tick and always reports Success.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;

[TaskCategory("HoW")]
[TaskDescription("Check if Bandit Camp is still there")]
public class BanditCampAliveCheck : BasicActionTask
{
	public SharedObject campfireObject;

	private BanditCampfire campfire;
	
	public override void OnStart()
	{
		this.campfire = (BanditCampfire)this.campfireObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		this.campfire.CampIsActive();
		return TaskStatus.Success;
	}
}
