/*
 * Behavior-tree conditional that succeeds when the human's jobless time has reached the given
 * threshold.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Human has jobless time
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Human has jobless time")]
public class HumanHasJoblessTime : BasicConditionalTask {
	public SharedObject humanObject;
	public SharedBool greaterThen;
	public SharedFloat time;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		// The comparison is inclusive: a time of 10 passes at exactly 10. With greaterThen unset,
		// the task always fails.
		if (greaterThen.Value && human.joblessTime >= time.Value) {
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
