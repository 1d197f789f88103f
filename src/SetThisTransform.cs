/*
 * Action task that writes the task's own transform into a shared transform variable on each tick
 * and succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Sets this transform. Returns Success.")]
public class SetThisTransform : BasicActionTask
{
	[BehaviorDesigner.Runtime.Tasks.Tooltip("This Transform")]
	public SharedTransform thisTransform;

	public override TaskStatus TaskUpdate()
	{
		thisTransform.Value = transform;
		return  TaskStatus.Success;

	}

	public override void OnReset() {
	
		// Reset drops the shared variable reference rather than clearing its value.
		thisTransform = null;
	}
}
