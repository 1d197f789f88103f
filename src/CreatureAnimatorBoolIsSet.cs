/*
 * Conditional that succeeds while the creature's animator bool named by parameter is true, and
 * fails when it is false. The animator is cached in OnStart, so the creature is resolved once per
 * run.
 */
using BehaviorDesigner.Runtime;

using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

[TaskCategory("HoW")]

[TaskDescription("Animator has set bool.")]

public class CreatureAnimatorBoolIsSet : BasicConditionalTask
{

	public SharedObject creatureObject;

	public SharedString parameter;

	private Animator animator;

	public override void OnStart()
	{
		this.animator = ((Creature)this.creatureObject.Value).CachedAnimator;
	}

	public override TaskStatus TaskUpdate()
	{
		if (this.animator.GetBool(this.parameter.Value))
		{
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
