/*
 * Succeeds when the human is within maxDistance of a position; with negate, it succeeds when the
 * human is farther away.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human is at position.")]
public class HumanAtPosition : BasicConditionalTask {

    public BehaviorDesigner.Runtime.SharedObject humanObject;
	public BehaviorDesigner.Runtime.SharedVector3 position;
	public BehaviorDesigner.Runtime.SharedFloat maxDistance;
	public BehaviorDesigner.Runtime.SharedBool negate;

	private Human human;

	public override void OnStart()
	{
        human = (Human)humanObject.Value;
    }

    override public TaskStatus TaskUpdate()
	{
		var distance = Vector3.Distance(human.CachedTransform.position, position.Value);

		if (negate.Value) {

			return distance > maxDistance.Value
				? TaskStatus.Success
				: TaskStatus.Failure;
		} else {
			// The bound is inclusive: with distance 2 and maxDistance 2, the plain check succeeds
			// and the negated check fails.
			return distance <= maxDistance.Value
				? TaskStatus.Success
				: TaskStatus.Failure;
		}
    }
}
