/*
 * Behavior-tree conditional that succeeds only when the human's current disease equals the
 * configured type, checked again on every tick.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Returns Success if human has specific disease.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has specific disease.")]
public class HumanHasDisease : BasicConditionalTask {
	public SharedObject humanObject;

	public HumanDiseaseType type;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		// The test is exact equality with the configured value; there is no grouping of related
		// diseases.
		if (human.disease != type) {
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
