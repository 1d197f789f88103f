/*
 * Compares the human's workPosition index with a shared int. Equal succeeds and unequal fails, and
 * negate swaps the two results.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human is at work position.")]
public class HumanAtWorkposition : BasicConditionalTask {

	public BehaviorDesigner.Runtime.SharedObject humanObject;
    public BehaviorDesigner.Runtime.SharedInt position;
	public BehaviorDesigner.Runtime.SharedBool negate;

	private Human human;

	public override void OnStart()
	{
        human = (Human)humanObject.Value;
    }

    override public TaskStatus TaskUpdate()
	{
		if (negate.Value) {
            
            // With negate, a workPosition of 3 compared against 3 fails, and compared against 5
            // succeeds.
            return human.workPosition == position.Value
				? TaskStatus.Failure
				: TaskStatus.Success;
		} else {
            return human.workPosition != position.Value
				? TaskStatus.Failure
				: TaskStatus.Success;
		}
	}
}
