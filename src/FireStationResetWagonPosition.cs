/*
 * Casts a FireStation from a shared object in OnStart, then resets its wagon position each time
 * the task runs.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Reset the position of the fire wagon
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Reset Fire Wagon")]
public class FireStationResetWagonPosition : BasicActionTask
{	
	public SharedObject buildingObject;   
	
	private FireStation building;

	public override void OnStart()
	{
		building = (FireStation)buildingObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// Always succeeds; the outcome of the reset does not affect the status.
		building.ResetWagonPosition();
		return TaskStatus.Success;
	}
}
