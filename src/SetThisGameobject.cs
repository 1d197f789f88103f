/*
 * Action task that stores the task's own game object in a shared variable during OnAwake, then
 * succeeds on each tick while that variable is non-null.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Sets this gameobject. Returns Success.")]
public class SetThisGameobject : BasicActionTask
{
	[BehaviorDesigner.Runtime.Tasks.Tooltip("This Transform")]
	public SharedGameObject thisGameobject;

	public override void OnAwake() {
		thisGameobject.Value =gameObject;
	}

	public override TaskStatus TaskUpdate()
	{


		 if(thisGameobject.Value != null)
				return  TaskStatus.Success;
			else 
				return TaskStatus.Failure;
	}

	public override void OnReset() {
	
		// Reset drops the reference to the shared variable itself rather than clearing its value.
		thisGameobject = null;
	}
}
