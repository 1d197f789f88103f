/*
 * Behavior-tree conditional that succeeds only when the human has a current transport marked
 * fromGround.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Returns Success if human has a ground transport.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has a ground transport.")]
public class HumanHasGroundTransport : BasicConditionalTask {
	public SharedObject humanObject;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		// Having no transport and having one that is not from the ground both give Failure.
		if (human.currentTransport == null || !human.currentTransport.fromGround) {
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
