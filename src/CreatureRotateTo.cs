/*
 * Action that turns a human in place toward a fixed rotation and ends in Idle facing exactly the
 * target, playing walk animations unless noAnimation is set. OnStart caches the human, its
 * animator and, if there is one, its horse's animator. Each tick turns by at most rotationSpeed ×
 * 40 degrees per second and returns Running until done.
 */
using BehaviorDesigner.Runtime;

using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

[TaskCategory("HoW")]

[TaskDescription("Rotate to rotation")]

public class CreatureRotateTo : BasicActionTask
{

	public SharedObject humanObject;

	public SharedQuaternion rotation;

	public SharedFloat rotationSpeed;

	public SharedBool noAnimation;

	public SharedBool negativeRotation;

	private Human human;

	private Animator humanAnimator;

	private Animator horseAnimator;

	private Quaternion lastQuaternion;

	private Quaternion targetRotation;

	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
		this.humanAnimator = this.human.CachedAnimator;
		this.horseAnimator = ((!(this.human.horse != null)) ? null : this.human.horse.CachedAnimator);
		// Turns the target a half turn about the up axis, leaving the shared variable as it is.
		this.targetRotation = this.rotation.Value;
		if (this.negativeRotation.Value)
		{
			this.targetRotation = Quaternion.Euler(this.rotation.Value.eulerAngles + 180f * Vector3.up);
		}
		// Starting from identity means the stall check can already match on the first tick if the
		// human's rotation happens to be identity.
		this.lastQuaternion = Quaternion.identity;
	}

	public override TaskStatus TaskUpdate()
	{
		// Finishes when the rotation did not change since the last tick, or is within 0.06 degrees
		// of the target. The assignment below then snaps the human exactly onto the target.
		if (this.lastQuaternion == this.human.CachedTransform.rotation || Quaternion.Angle(this.human.CachedTransform.rotation, this.targetRotation) <= 0.06f)
		{
			if (!this.noAnimation.Value)
			{
				this.humanAnimator.SetBool("walk", false);
				// Riding uses the rider's h_walk and the horse's walk; both are cleared together
				// with the plain walk flag.
				if (this.horseAnimator != null && this.human.isOnHorse)
				{
					this.humanAnimator.SetBool("h_walk", false);
					this.horseAnimator.SetBool("walk", false);
				}
			}
			this.human.status = HumanStatus.Idle;
			this.human.CachedTransform.rotation = this.targetRotation;
			return TaskStatus.Success;
		}
		if (!this.noAnimation.Value)
		{
			if (this.horseAnimator != null && this.human.isOnHorse)
			{
				if (this.humanAnimator.isActiveAndEnabled)
				{
					this.humanAnimator.SetBool("h_walk", true);
					this.horseAnimator.SetBool("walk", true);
				}
			}
			else if (this.humanAnimator.isActiveAndEnabled)
			{
				this.humanAnimator.SetBool("walk", true);
			}
		}
		this.lastQuaternion = this.human.CachedTransform.rotation;
		// Example: speed 2 at 60 frames per second gives 2 × 40 / 60 ≈ 1.33 degrees this tick.
		float maxDegrees = this.rotationSpeed.Value * 40f * Time.deltaTime;
		this.human.CachedTransform.rotation = Quaternion.RotateTowards(this.human.CachedTransform.rotation, this.targetRotation, maxDegrees);
		return TaskStatus.Running;
	}

	public override void OnReset()
	{
		this.human = null;
	}
}
