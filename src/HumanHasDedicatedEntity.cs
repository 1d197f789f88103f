/*
 * Behavior-tree conditional that succeeds only while the human's HasDedicatedEntity property is
 * true, checked again on every tick.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Returns Success if human has dedicated entity.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has dedicated entity.")]
public class HumanHasDedicatedEntity : BasicConditionalTask {
	public SharedObject humanObject;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		if (!human.HasDedicatedEntity) {
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
