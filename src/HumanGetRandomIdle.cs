/*
 * Behavior-tree action that waits tickRate seconds and then draws from a shuffle bag filled with
 * the values 1 and 0. It succeeds only when the draw is nonzero, and fails while the interval has
 * not yet passed.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// return random idle anim
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("return random idle anim")]
public class HumanGetRandomIdle : BasicActionTask {
	public SharedFloat tickRate;
	float time = 0;
	ShuffleBag<int> animBag = new ShuffleBag<int>();

	public override void OnAwake() {
		animBag.AddValue(1, 400);
		animBag.AddValue(0, 600);
	}

	public override TaskStatus TaskUpdate() {
		time += Time.deltaTime;
		if (time < tickRate.Value) {
			return TaskStatus.Failure;
		}
		// Resetting to 0 rather than subtracting tickRate drops any time left over past the
		// interval.
		time = 0;
		int value = animBag.GetValue();
		if (value == 0) {
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
