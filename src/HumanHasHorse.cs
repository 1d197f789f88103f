/*
 * Behavior-tree conditional that succeeds when the human has a horse and writes that horse to
 * resultHorse.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Returns Success if human has horse.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has horse.")]
public class HumanHasHorse : BasicConditionalTask {
	public SharedObject humanObject;

	public SharedObject resultHorse;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		// resultHorse is written only on success; a failing check leaves any earlier value in
		// place.
		if (human.horse != null) {
			resultHorse.Value = human.horse;
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
