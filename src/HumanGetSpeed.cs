/*
 * Behavior-tree action that copies the human's walk and run speeds, linear and angular, into
 * whichever shared outputs are bound. It always returns Success.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Get horse speed of human.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Get horse speed of human.")]
public class HumanGetSpeed : BasicActionTask {
	public SharedObject humanObject;

	public SharedFloat walkSpeed;

	public SharedFloat walkAngularSpeed;

	public SharedFloat runSpeed;

	public SharedFloat runAngularSpeed;

	private Human human;

	public override void OnStart() {
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		// The IsNone checks let a tree bind only the outputs it needs; unbound variables are
		// skipped instead of written.
		if (!walkSpeed.IsNone) {
			walkSpeed.Value = human.WalkSpeed;
		}
		if (!walkAngularSpeed.IsNone) {
			walkAngularSpeed.Value = human.WalkAngularSpeed;
		}
		if (!runSpeed.IsNone) {
			runSpeed.Value = human.RunSpeed;
		}
		if (!runAngularSpeed.IsNone) {
			runAngularSpeed.Value = human.RunAngularSpeed;
		}
		return TaskStatus.Success;
	}
}
