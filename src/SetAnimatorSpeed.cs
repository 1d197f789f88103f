/*
 * Action task that sets the speed of the Animator on the target object, or on the task's own
 * object when GetDefaultGameObject falls back to it.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("Set the speed of the animator")]
public class SetAnimatorSpeed : BasicActionTask
{
    public SharedGameObject targetGameObject;
    public SharedFloat speed;

    private Animator animator;
	public override void OnStart()
	{
		animator = GetDefaultGameObject(targetGameObject.Value).GetComponent<Animator>();
	}

	public override TaskStatus TaskUpdate()
    {
		// The Animator is looked up once at start, and if none was found, each tick logs a warning
		// and fails.
		if(animator==null)
		{
			Debug.LogWarning("Animator is null");
			return TaskStatus.Failure;
		}

		animator.speed = speed.Value;
		return TaskStatus.Success;


    }

}
