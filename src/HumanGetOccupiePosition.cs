/*
 * Copies the human's current occupie position into a shared variable, and always succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Get the OccupiePosition and return success.")]
public class HumanGetOccupiePosition : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// The value is copied even when it is null, so callers must check the output themselves.
		this.occupiePosition.Value = this.human.occupiePosition;

		return TaskStatus.Success;
	}

	public SharedObject humanObject;
	public SharedSystemObject occupiePosition;
	
	private Human human;
}
