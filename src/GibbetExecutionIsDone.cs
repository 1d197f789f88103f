/*
 * Condition task that reports the executionDone flag of the gibbet in the shared building
 * variable: Success when the flag is set, Failure when it is clear.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if gibbet execution is done.")]
public class GibbetExecutionIsDone : BasicConditionalTask
{
	public SharedObject buildingObject;

	Building building;
	Gibbet gibbet;

	public override void OnStart()
	{
		building = (Building)buildingObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// The building is read once in OnStart, but the Gibbet cast is repeated on each update.
		if (building is Gibbet)
		{
			gibbet = (Gibbet)building;
		}

		return gibbet.executionDone ? TaskStatus.Success : TaskStatus.Failure;
	}
}
