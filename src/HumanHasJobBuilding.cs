/*
 * Behavior-tree conditional that checks for a job building, optionally requiring a specific entity
 * type.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Returns Success if human has a job building.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has a job building.")]
public class HumanHasJobBuilding : BasicConditionalTask {
	public SharedObject humanObject;

	public EntityType entityType;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		// An entityType of 0 means any type, so only the presence of a job building matters. Any
		// other value must match the building's entityType exactly.
		if (entityType != 0) {
			if (human.jobBuilding ==null) {
				return TaskStatus.Failure;
			}
			if (human.jobBuilding.entityType != entityType) {
				return TaskStatus.Failure;
			}
			return TaskStatus.Success;
		}
		if (human.jobBuilding == null) {
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
