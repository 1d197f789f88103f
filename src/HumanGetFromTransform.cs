/*
 * Reads the Human component from a shared transform and stores it in humanObject.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Get human component from transform.")]
public class HumanGetFromTransform : BasicActionTask
{
	public override TaskStatus TaskUpdate()
	{
		// Unity's GetComponent returns null when the component is missing, and the task still
		// reports success in that case.
		this.humanObject.Value = this.humanTransform.Value.GetComponent<Human>();
		
		return TaskStatus.Success;
	}
	
	public SharedTransform humanTransform;
	public SharedObject humanObject;
}
