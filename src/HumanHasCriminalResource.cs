/*
 * Behavior-tree conditional that succeeds when the human holds a criminal resource, and publishes
 * a new GameResource built from it through resultResource.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Returns Success if human has a criminal resource.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if human has a criminal resource.")]
public class HumanHasCriminalResource : BasicConditionalTask {
	public SharedObject humanObject;
	public SharedGameResource resultResource;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		if (human.criminalResource != null) {
			// A new GameResource is created from the held one, and its Amount is then set to 1,
			// whatever the source amount is.
			resultResource.Value = new GameResource(human.criminalResource);
			resultResource.Value.Amount = 1f;
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
