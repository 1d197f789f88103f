/*
 * Turns a human, in place, to face a world position, flattened to yaw, with an extra Euler offset.
 * TaskUpdate steps the rotation at a capped speed while walk animations play, on foot or on
 * horseback. Within 0.5° of the goal, or once a step no longer changes the rotation, it snaps to
 * the goal, stops the animations and returns Success. OnStart raises the owning tree's tick
 * priority.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskCategory("HoW")]
[TaskDescription("Rotate to position")]
public class CreatureRotateToPosition : BasicActionTask
{
	public SharedObject humanObject;
	public SharedVector3 targetPosition;
	[Tooltip("Add these to the end rotation")]
	public SharedVector3 rotationOffset;
	public SharedFloat rotationSpeed;
	
	private Human human;
	private Animator humanAnimator;
	private Transform target;
	private Quaternion lastQuaternion;

	public override void OnStart(){
		human = ((Human)humanObject.Value); 
		humanAnimator = human.CachedAnimator;

		//use higher tick priority so movement is smoother
		((AdvancedBehaviorTree)Owner).SetPriority (TickPriority.High);
		lastQuaternion = Quaternion.identity;
	}

	public override TaskStatus TaskUpdate()
	{

		Vector3 targetDirection = Vector3.zero;
		Quaternion endRotation = Quaternion.identity;

		// Only the horizontal direction counts, so the height of the position does not tilt the
		// human.
		targetDirection = targetPosition.Value - human.CachedTransform.position;
		targetDirection.y = 0;

		// When the position sits directly above or below the human, the direction is zero and the
		// base rotation stays identity, so only rotationOffset applies.
		if (targetDirection != Vector3.zero) {
			endRotation = Quaternion.LookRotation (targetDirection);
		}

		endRotation *= Quaternion.Euler (rotationOffset.Value);


		//check if already facing correct direction
		float dif = Quaternion.Angle(human.CachedTransform.rotation, endRotation);
		bool facingRequiredDirection = dif <= 0.5f;
		// This compares with the rotation from before the previous step, so a step that did not
		// move the rotation ends the task here.
		bool rotationChanged = lastQuaternion != human.CachedTransform.rotation;
		if (!rotationChanged || facingRequiredDirection) {
			human.status = HumanStatus.Idle;
			human.CachedTransform.rotation = endRotation;

			//cancel animation
			if (human.isOnHorse) {
				humanAnimator.SetBool ("h_walk", false);
				human.horse.CachedAnimator.SetBool ("walk", false);
			} else {
				humanAnimator.SetBool ("walk", false);
				humanAnimator.speed = 1;
			}

			return TaskStatus.Success;
		} else {
			if (human.isOnHorse) {
				humanAnimator.SetBool ("h_walk", true);
				human.horse.CachedAnimator.SetBool ("walk", true);
			} else {
				humanAnimator.SetBool ("walk", true);
			}

			human.status = HumanStatus.Moving;
		}
		lastQuaternion = human.CachedTransform.rotation;
		// Each step turns at most rotationSpeed × 40 degrees per second, scaled by frame time.
		human.CachedTransform.rotation = Quaternion.RotateTowards (human.CachedTransform.rotation, endRotation, rotationSpeed.Value*40f * Time.deltaTime);

		return TaskStatus.Running;

	}
	
	public override void OnReset()
	{
		human = null;
	}
}
