/*
 * Behavior-tree action that writes the world position of the transform of the work position the
 * human occupies into resultPosition. It always succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Get the current workposition's position of the human.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Get the current workposition's position of the human.")]
public class HumanGetWorkPositionPosition : BasicActionTask {
	public SharedObject humanObject;

	public SharedVector3 resultPosition;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		// The human must already occupy a work position with a positionTransform. Unlike
		// HumanGetWorkposition, no null check is made before reading it.
		resultPosition.Value = human.occupieWorkPosition.positionTransform.position;
		return TaskStatus.Success;
	}
}
