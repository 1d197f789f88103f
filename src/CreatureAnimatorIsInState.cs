/*
 * Conditional that succeeds when the creature's animator, on the given layer, is currently in the
 * named state. The name is hashed once in OnStart and compared with shortNameHash, so it must be
 * the bare state name without a layer path.
 */
using BehaviorDesigner.Runtime;

using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

[TaskCategory("HoW")]

[TaskDescription("Check animator state of creature.")]

public class CreatureAnimatorIsInState : BasicConditionalTask
{

	public SharedObject creatureObject;

	public SharedInt layer;

	public SharedString state;

	private Animator animator;

	private int stateHash;

	public override void OnStart()
	{
		this.animator = ((Creature)this.creatureObject.Value).CachedAnimator;
		this.stateHash = Animator.StringToHash(this.state.Value);
	}

	public override TaskStatus TaskUpdate()
	{
		if (this.animator.GetCurrentAnimatorStateInfo(this.layer.Value).shortNameHash == this.stateHash)
		{
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
