/*
 * Behavior-tree conditional that succeeds only while the human's crimeDone flag is set; it reads
 * the flag again on every tick.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Returns Success if human has crime done.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has crime done.")]
public class HumanHasCrimeDone : BasicConditionalTask {
	public SharedObject humanObject;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		if (!human.crimeDone) {
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
