/*
 * Copies the world position of a shared occupie position into a shared vector, and fails when no
 * position is set.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Get position from occupie position")]
public class OccupiePositionGetPosition : BasicActionTask {
	public SharedSystemObject occupiePosition;
	public SharedVector3 position;
	
	public override TaskStatus TaskUpdate()
	{
		if (occupiePosition.Value == null) {
			return TaskStatus.Failure;
		}
		position.Value = ((OccupiePosition)occupiePosition.Value).PositionTransform.position;
		return TaskStatus.Success;
	}
}
