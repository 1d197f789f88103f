/*
 * Turns a human, in place, to face a given entity, or to match that entity's right side, with an
 * extra Euler offset applied at the end. OnStart caches the entity's transform and raises the
 * owning tree's tick priority. Each tick, TaskUpdate rotates toward the goal at a capped speed and
 * drives walk animations, both for a human on foot and for one on horseback. When the human is
 * facing the goal, it snaps to the exact rotation, stops the animations and returns Success.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskCategory("HoW")]
[TaskDescription("Rotate to entity")]
public class CreatureRotateToEntity : BasicActionTask
{
	public SharedObject humanObject;
	public SharedObject targetEntity;
	[Tooltip("Add these to the end rotation")]
	public SharedVector3 rotationOffset;
	public SharedFloat rotationSpeed;
	[Tooltip("Rotate in direction of the entity rights")]
	public SharedBool relativeRight;

	private Human human;
	private Animator humanAnimator;
	private Transform target;
	private Quaternion lastQuaternion;

	public override void OnStart(){

		human = ((Human)humanObject.Value); 
		humanAnimator = human.CachedAnimator;
		// If no entity is set when the task starts, target stays null and every tick fails.
		if (targetEntity.Value != null) {
			target = ((GameEntity)targetEntity.Value).CachedTransform;
		} else {
			target = null;
		}

		//use higher tick priority so movement is smoother
		((AdvancedBehaviorTree)Owner).SetPriority (TickPriority.High);
		lastQuaternion = Quaternion.identity;
	}

	public override TaskStatus TaskUpdate()
	{

		if (target == null) {
			return TaskStatus.Failure;
		}

		Vector3 targetDirection = Vector3.zero;
		Quaternion endRotation = Quaternion.identity;
		if (relativeRight != null && relativeRight.Value) {
			// This faces along the target's own right side: its rotation turned 90° about y. Where
			// the human stands relative to the target does not matter in this case.
			endRotation = target.rotation * Quaternion.Euler (0f, 90f, 0f);
		} else {
			targetDirection = target.position - human.CachedTransform.position;
			// Flattening y keeps the rotation to yaw only, so a target higher or lower than the
			// human does not tilt it.
			targetDirection.y = 0;
			endRotation = Quaternion.LookRotation (targetDirection);
		}

		endRotation *= Quaternion.Euler (rotationOffset.Value);


		//check if already facing correct direction
		float dif = Quaternion.Angle(human.CachedTransform.rotation, endRotation);
		bool facingRequiredDirection = dif <= 0.5f;
		// lastQuaternion holds the rotation from before the previous tick's step. If that step
		// changed nothing, for example because rotationSpeed is 0, the task snaps to endRotation
		// and finishes instead of running forever. On the first tick it holds identity.
		bool rotationChanged = lastQuaternion != human.CachedTransform.rotation;
		if (!rotationChanged || facingRequiredDirection) {
			human.status = HumanStatus.Idle;
			// Snapping removes the last part of the angle, up to 0.5°, that is left under the
			// threshold.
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
		// The step is rotationSpeed × 40 degrees per second. For example, a speed of 3 gives
		// 120°/s, which is 2° per frame at 60 fps.
		human.CachedTransform.rotation = Quaternion.RotateTowards (human.CachedTransform.rotation, endRotation, rotationSpeed.Value*40f * Time.deltaTime);

		return TaskStatus.Running;
	}

	public override void OnReset()
	{
		human = null;
	}
}
