/*
 * Behavior-tree action that fails when the human has no job building. Otherwise it writes that
 * building to the shared buildingObject and succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Get work building.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Get work building.")]
public class HumanGetWorkBuilding : BasicActionTask {
	public SharedObject humanObject;

	public SharedObject buildingObject;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		if (human.jobBuilding == null) {
			return TaskStatus.Failure;
		}
		buildingObject.Value = human.jobBuilding;
		return TaskStatus.Success;
	}
}
