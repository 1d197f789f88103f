/*
 * Conditional that succeeds when any collider on the masked layers overlaps a sphere of the shared
 * radius at the shared position, and fails otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Return success if sphere hits a collider")]
public class CheckSphereAtPosition : BasicConditionalTask {
	public SharedVector3 position;
	public SharedFloat radius;

	public LayerMask mask;

	public override void OnStart() {
	}

	public override TaskStatus TaskUpdate() {
		if (Physics.CheckSphere (position.Value, radius.Value, mask)) {
			return TaskStatus.Success;
		}

		return TaskStatus.Failure;
	}
}
