using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Returns Success if human has gun in hands.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has gun in hands.")]
public class HumanHasGunOut : BasicConditionalTask {
	public SharedObject humanObject;

	Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		// Reads HasGunOut each tick.
		if (!human.HasGunOut) {
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
