/*
 * Behavior task that measures the distance again on each update and succeeds when the human is
 * within range of the target point, with the range inclusive; otherwise it fails.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("success if distance to target is within range")]
public class HumanDistanceToTarget : BasicActionTask 
{
	public SharedObject humanObject;
	public SharedVector3 target;
	public SharedFloat range;
	
	Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;		
	}

	public override TaskStatus TaskUpdate()
	{
		float distance = UnityEngine.Vector3.Distance(human.CachedTransform.position, 
			target.Value
			);
		
		// Example: a distance of 2.0 with a range of 2.0 succeeds.
		if(distance <= range.Value)
			return TaskStatus.Success;
		
		return TaskStatus.Failure;	
	}
}
