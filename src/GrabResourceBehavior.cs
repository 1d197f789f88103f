/*
 * Exposes an external behavior tree as a HoW task. It declares shared fields for a resource, a
 * move target transform and position, and walk, run and current move speeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskIcon("ExternalBehaviorTreeIcon.png")]
[TaskCategory("HoW")]
public class GrabResourceBehavior : BehaviorTreeReference
{
	public SharedSystemObject resource;
	public SharedTransform moveTargetTransform;
	public SharedVector3 targetPosition;
	public SharedFloat walkSpeed;
	public SharedFloat walkAngularSpeed;
	public SharedFloat runSpeed;
	public SharedFloat runAngularSpeed;
	public SharedFloat moveSpeed;
	public SharedFloat moveAngularSpeed;
}
