/*
 * Behavior-tree conditional that succeeds while the human has a home building, checked again on
 * every tick.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Returns Success if human has a home building.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has a home building.")]
public class HumanHasHomeBuilding : BasicConditionalTask {
	public SharedObject humanObject;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		if (human.homeBuilding == null) {
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
