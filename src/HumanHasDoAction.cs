/*
 * Behavior-tree conditional that succeeds only when the human's actionToDo equals the configured
 * PlayerAction.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Returns Success if human has action.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has action.")]
public class HumanHasDoAction : BasicConditionalTask {
	public SharedObject humanObject;

	/// <summary>
	/// Set in the inspector and compared by exact equality on every tick.
	/// </summary>
	public PlayerAction action;

	private Human human;


	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		if (human.actionToDo != action) {
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
