/*
 * Action that sets an animator bool named prefix + parameter + suffix. With disableAfterSeconds
 * above 0, it sets the bool every tick, returns Running and adds up elapsed time; once the time is
 * reached, it sets the bool to false and succeeds. Otherwise it succeeds at once, and with setOnce
 * a coroutine sets the bool to the opposite of value one frame later.
 */
using System.Collections;

using BehaviorDesigner.Runtime;

using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

[TaskCategory("HoW")]

[TaskDescription("Set animator bool of creature.")]

public class CreatureAnimatorSetBool : BasicActionTask
{

	public SharedObject creatureObject;

	public SharedString parameter;

	public SharedString prefixParameter;

	public SharedString suffixParameter;

	public SharedBool value;

	public SharedFloat disableAfterSeconds;

	public SharedBool setOnce;

	private Animator animator;

	private AttributeValue attributeValue;

	private float timeGone;

	public override void OnStart()
	{
		this.animator = ((Creature)this.creatureObject.Value).CachedAnimator;
		this.timeGone = 0f;
	}

	public override TaskStatus TaskUpdate()
	{
		this.animator.SetBool(this.prefixParameter.Value + this.parameter.Value + this.suffixParameter.Value, this.value.Value);
		if (this.disableAfterSeconds.Value > 0f)
		{
			this.timeGone += Time.deltaTime;
			if (this.timeGone >= this.disableAfterSeconds.Value)
			{
				this.animator.SetBool(this.prefixParameter.Value + this.parameter.Value + this.suffixParameter.Value, false);
				return TaskStatus.Success;
			}
			return TaskStatus.Running;
		}
		else
		{
			if (this.setOnce.Value)
			{
				base.StartCoroutine(this.ResetValue(!this.value.Value));
			}
			return TaskStatus.Success;
		}
	}

	public IEnumerator ResetValue(bool origVale)
	{
		// Waiting one frame leaves the set value in place for a single frame before it is flipped
		// back.
		yield return null;
		this.animator.SetBool(this.prefixParameter.Value + this.parameter.Value + this.suffixParameter.Value, origVale);
		yield break;
	}
}
