using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Returns Success if human has gun in hands.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has gun in hands.")]
public class HumanHasColt : BasicConditionalTask {
	public SharedObject humanObject;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		// Reads HasColt on every tick, so the result follows the human's current state.
		if (!human.HasColt) {
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
