/*
 * Condition and action tasks that read a Cattlefarm's groundQuality, cast from a shared object in
 * OnStart. One task copies the quality into a shared int, and the other compares it against a
 * shared threshold.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Get quality of cattlefarm ground
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Get quality of cattlefarm ground")]
public class CattlefarmGetQuality : BasicActionTask
{	
	public SharedObject buildingObject;
	public SharedInt quality;

	private Cattlefarm building;

	public override void OnStart()
	{
		building = (Cattlefarm)buildingObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// Copies the value as it is at this update and always returns Success.
		quality.Value = building.groundQuality;
		return TaskStatus.Success;
	}
}

/// <summary>
/// Ground quality is smaller then x
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Ground quality is smaller then x")]
public class CattlefarmGroundQualitySmallerThan : BasicConditionalTask
{	
	public SharedObject buildingObject;
	public SharedInt value;

	private Cattlefarm building;

	public override void OnStart()
	{
		building = (Cattlefarm)buildingObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// The comparison is strict: quality 5 against a threshold of 5 gives Failure, while
		// quality 4 gives Success.
		if (building.groundQuality < value.Value)
			return TaskStatus.Success;

		return TaskStatus.Failure;
	}
}
