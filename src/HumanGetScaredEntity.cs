/*
 * Behavior-tree action that copies the human's scaredEntity into the shared scaredEntityObject and
 * succeeds only when it is non-null.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Get scaredEntity of human
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Get scaredEntity of human")]
public class HumanGetScaredEntity : BasicActionTask {
	public SharedObject humanObject;
	public SharedObject scaredEntityObject;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		// The output is written even when the value is null, so a stale entity from an earlier run
		// is cleared.
		scaredEntityObject.Value = human.scaredEntity;
		if (scaredEntityObject.Value == null) {
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
