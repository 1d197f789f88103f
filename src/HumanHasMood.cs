/*
 * Behavior-tree conditional that compares the human's Mood with a threshold, using the enabled
 * strict greater-than and smaller-than tests.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Returns Success if human mood is x.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns Success if human mood is x.")]
public class HumanHasMood : BasicConditionalTask {
	public SharedObject humanObject;
	public SharedBool greaterThan;
	public SharedBool smallerThan;
	public SharedFloat value;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		// Either enabled test passing succeeds. A mood exactly equal to the threshold fails both
		// tests, and with neither flag set the task always fails.
		if (greaterThan.Value && human.Mood > value.Value) {
			return TaskStatus.Success;
		}
		if (smallerThan.Value && human.Mood < value.Value) {
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
