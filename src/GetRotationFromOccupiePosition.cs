/*
 * Reads the OccupiePosition held in a shared variable when the task starts, then on each update
 * copies the world rotation of its PositionTransform into the shared rotation.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Get rotation from occupie position.")]
public class GetRotationFromOccupiePosition : BasicActionTask
{
	public SharedSystemObject occupieObject;
	public SharedQuaternion rotation;

	OccupiePosition occupiePosition;

	public override void OnStart()
	{
		occupiePosition = (OccupiePosition)occupieObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// Fails when the shared variable held null at start, and leaves rotation unchanged.
		if (occupiePosition == null)
		{
			return TaskStatus.Failure;
		}

		rotation.Value = occupiePosition.PositionTransform.rotation;

		return TaskStatus.Success;
	}
}
