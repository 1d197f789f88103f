/*
 * Behavior-tree conditional that compares a named attribute of the human with a threshold. It
 * succeeds when the enabled strict below or above test passes.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Human has attribute.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Human has attribute.")]
public class HumanHasAttribute : BasicConditionalTask {
	public SharedObject humanObject;
	public SharedString attribute;
	public SharedBool below;
	public SharedBool above;
	public SharedFloat value;

	private Human human;

	AttributeValue attributeValue;

	public override void OnStart() {
		human = (Human)humanObject.Value;
		// The attribute is looked up by name once per start, not on every tick.
		attributeValue = human.GetAttribute(attribute.Value);
	}

	public override TaskStatus TaskUpdate() {
		// Both flags may be set, and either passing comparison succeeds. For example, with
		// threshold 5 and both flags on, anything except exactly 5 succeeds. With neither flag
		// set, the task always fails.
		if (below.Value && attributeValue.Value < value.Value) {
			return TaskStatus.Success;
		}
		if (above.Value && attributeValue.Value > value.Value) {
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
