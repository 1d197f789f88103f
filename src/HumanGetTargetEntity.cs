/*
 * Behavior-tree action that copies the human's targetEntity into the shared targetEntityObject and
 * succeeds only when it is non-null.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Get targetEntity of human
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Get targetEntity of human")]
public class HumanGetTargetEntity : BasicActionTask {
	public SharedObject humanObject;
	public SharedObject targetEntityObject;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		// The output is written even when the value is null, clearing any earlier target before
		// the task fails.
		targetEntityObject.Value = human.targetEntity;
		if (targetEntityObject.Value == null) {
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
