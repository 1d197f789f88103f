/*
 * Condition task that succeeds while the building read at start, as a Gibbet, has executionPlanned
 * set, and fails when the flag is clear.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if gibbet execution is planned.")]
public class GibbetExecutionIsPlanned : BasicConditionalTask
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
		// The building is read once in OnStart, but the Gibbet cast is repeated on every update
		// before the flag is read.
		if (building is Gibbet)
		{
			gibbet = (Gibbet)building;
		}

		return gibbet.executionPlanned ? TaskStatus.Success : TaskStatus.Failure;
	}
}
