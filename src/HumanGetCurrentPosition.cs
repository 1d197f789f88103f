/*
 * Writes the human's current world position into a shared Vector3 and always succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Get current position of the human.")]
public class HumanGetCurrentPosition : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// This is a snapshot taken at this tick, and the output does not follow the human
		// afterward.
		this.position.Value = this.human.CachedTransform.position;
		
		return TaskStatus.Success;
	}
	
	public SharedObject humanObject;
	public SharedVector3 position;
	
	private Human human;
}
