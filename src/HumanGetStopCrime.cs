/*
 * Behavior-tree action that hands the human's stop-crime human and building to two shared outputs.
 * It succeeds only when both are set.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set get crim vars of human")]
public class HumanGetStopCrime : BasicActionTask {
	public SharedObject humanObject;
	public SharedObject eventHumanObject;
	public SharedObject eventBuildingObject;
	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		// Both must be present. If either is null, neither output is written, so values from a
		// previous run remain.
		if ((human.stopCrimeHuman == null) || (human.stopCrimeBuilding == null)) {
			return TaskStatus.Failure;
		}
		eventHumanObject.Value = human.stopCrimeHuman;
		eventBuildingObject.Value = human.stopCrimeBuilding;
		return TaskStatus.Success;
	}
}
