/*
 * Behavior-tree conditional that succeeds when the human has a building on fire and exposes that
 * building through buildingFoundObject.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Returns Success if human has building on fire.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has building on fire.")]
public class HumanHasBuildingOnFire : BasicConditionalTask {
	public SharedObject humanObject;
	public SharedObject buildingFoundObject;

	private Human human;

	public override void OnStart() {
		// The output is cleared at start, so after a Failure it holds null rather than an older
		// building.
		buildingFoundObject.Value = null;
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		if (human.onFireBuilding != null) {
			buildingFoundObject.Value = human.onFireBuilding;
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
