/*
 * Action that turns a human about the vertical axis to face a target transform, plus an optional
 * Euler offset, while playing the walk animation. OnStart raises the owning tree's tick priority
 * to High. The target rotation is recomputed every tick, so a moving target is followed.
 */
using BehaviorDesigner.Runtime;

using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

[TaskCategory("HoW")]

[TaskDescription("Rotate to rotation")]

public class CreatureRotateToTransform : BasicActionTask
{

	public SharedObject humanObject;

	public SharedTransform target;

	[BehaviorDesigner.Runtime.Tasks.Tooltip("Add these to the end rotation")]

	public SharedVector3 rotationOffset;

	public SharedFloat rotationSpeed;

	private Human human;

	private Animator humanAnimator;

	private Quaternion lastQuaternion;

	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
		this.humanAnimator = this.human.CachedAnimator;
		((AdvancedBehaviorTree)base.Owner).SetPriority(TickPriority.High);
		// An all-zero quaternion is never a transform's rotation, so the stall check cannot match
		// on the first tick.
		this.lastQuaternion = new Quaternion(0f, 0f, 0f, 0f);
	}

	public override TaskStatus TaskUpdate()
	{
		Vector3 forward = this.target.Value.position - this.human.CachedTransform.position;
		// Zeroing the height difference keeps the turn horizontal, so a target above or below does
		// not tilt the human.
		forward.y = 0f;
		Quaternion targetRotation = Quaternion.LookRotation(forward);
		targetRotation *= Quaternion.Euler(this.rotationOffset.Value);
		float angle = Quaternion.Angle(this.human.CachedTransform.rotation, targetRotation);
		// Stops when the rotation stalled since the last tick or is within 0.5 degrees. Unlike
		// CreatureRotateTo, it does not snap onto the exact target.
		if (this.lastQuaternion == this.human.CachedTransform.rotation || angle <= 0.5f)
		{
			this.human.status = HumanStatus.Idle;
			this.humanAnimator.SetBool("walk", false);
			return TaskStatus.Success;
		}
		this.humanAnimator.SetBool("walk", true);
		this.human.status = HumanStatus.Moving;
		this.lastQuaternion = this.human.CachedTransform.rotation;
		// Example: speed 3 at 30 frames per second gives 3 × 40 / 30 = 4 degrees this tick.
		float maxDegrees = this.rotationSpeed.Value * 40f * Time.deltaTime;
		this.human.CachedTransform.rotation = Quaternion.RotateTowards(this.human.CachedTransform.rotation, targetRotation, maxDegrees);
		return TaskStatus.Running;
	}

	public override void OnReset()
	{
		this.human = null;
	}
}
