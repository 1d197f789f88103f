/*
 * Makes a creature wander by moving its path agent's target to a new random point ahead of it each
 * time it arrives. OnAwake finds the agent and makes sure a move target exists. If none is
 * assigned, it creates one as a kinematic, gravity-free rigidbody object under a shared "Targets"
 * parent. OnStart detaches that target, places it at the first wander point and turns on the
 * agent. TaskUpdate picks the next point after the path is ready and the creature is within about
 * 0.45 units of the target horizontally. The task never finishes by itself, and OnEnd turns off
 * the agent.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskCategory("HoW")]
[TaskDescription("Wander the creature")]
public class CreatureWander : BasicActionTask
{
	[Tooltip("The speed of the agent")]
	public SharedFloat speed;
	[Tooltip("Turn speed of the agent")]
	public SharedFloat angularSpeed;
	[Tooltip("How far ahead of the current position to look ahead for a wander")]
	public SharedFloat wanderDistance;
	[Tooltip("The amount that the agent rotates direction")]
	public SharedFloat wanderRate;

	public SharedTransform moveTargetTransform;

	private AIPathAgent aiPathAgent;
	/// <summary>
	/// This field is static, so every instance of the task shares one "Targets" parent, which is
	/// found or created by the first OnAwake.
	/// </summary>
	private static Transform targetsTransform;
	
	public override void OnAwake()
	{
		aiPathAgent = gameObject.GetComponent<AIPathAgent>();
		
		if (targetsTransform == null) {
			var existingObject = GameObject.Find("Targets");
			// An existing object named "Targets" in the scene is reused. A new one is made only
			// when none is found.
			if (existingObject == null) {
				targetsTransform = new GameObject("Targets").transform;
			} else {
				targetsTransform = existingObject.transform;
			}
		}
		
		// A move target wasn't specified so one needs to be created
		if (moveTargetTransform.Value == null) {
			var target = new GameObject();
			target.transform.parent = targetsTransform;
			// The created target is named after the owning tree, so each tree gets its own target
			// object.
			target.name = Owner.name + " target";
			moveTargetTransform.Value = target.transform;
			target.layer = 12;

			var rigidbody = target.AddComponent<Rigidbody>();
			rigidbody.useGravity = false;
			rigidbody.isKinematic = true;
		}
		aiPathAgent.target = moveTargetTransform.Value;
	}
	
	public override void OnStart()
	{
		aiPathAgent.speed = speed.Value;
		aiPathAgent.rotationSpeed = angularSpeed.Value;
		// The target created in OnAwake is taken off the shared "Targets" parent here, so moving
		// it below is done in world space.
		aiPathAgent.target.parent = null;
		aiPathAgent.target.position = Target();
		aiPathAgent.enabled = true;
	}
	
	public override TaskStatus TaskUpdate()
	{
		var pathCalculated = aiPathAgent.PathCalculated();
		var targetOffset = transform.position - TargetPosition();
		targetOffset.y = 0f;
		var targetDistanceSqr = Vector3.SqrMagnitude(targetOffset);
		// 0.2 is a squared distance, about 0.45 units. Height is ignored here because the target's
		// y is always forced in Target().
		if(pathCalculated && targetDistanceSqr <= 0.2f)
		{
			aiPathAgent.target.position = Target();
		}
		// Wandering has no end state and always returns Running until the tree aborts it.
		return TaskStatus.Running;
	}

	private Vector3 TargetPosition()
	{
		return moveTargetTransform.Value.position;
	}
	
	private Vector3 Target()
	{
		// Random jitter of up to wanderRate is added to the facing direction. At the default rate
		// of 2 the jitter can outweigh the unit forward vector, so the new point can fall to the
		// side or behind.
		var forward = transform.forward + (Random.insideUnitSphere * wanderRate.Value);
		var position = transform.position + forward.normalized * wanderDistance.Value;
		// Y is forced to 10, so the distance check above leaves height out and compares only the
		// horizontal offset.
		position.y = 10f; //<- makes sure the raycast comes from above the ground
		return position;
	}

	public override void OnEnd()
	{
		// The agent is only turned off here. The target object stays where it is for the next run.
		aiPathAgent.enabled = false;
	}
	
	public override void OnReset()
	{
		speed = 0;
		angularSpeed = 0;
		wanderDistance = 20;
		wanderRate = 2;
	}
}
