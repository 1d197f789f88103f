/*
 * Tasks that act on a Fountain cast from a shared object in OnStart. One task removes water and
 * the other reports whether any water remains, so a tree can check before it draws water.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Reduce water amount of fountain
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Reduce water amount of fountain")]
public class FountainReduceWater : BasicActionTask
{	
	public SharedObject buildingObject;   
	
	private Fountain building;

	public override void OnStart()
	{
		building = (Fountain)buildingObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// Each run removes exactly one unit and returns Success whatever the amount left.
		building.ReduceWater(1);
		return TaskStatus.Success;
	}
}

/// <summary>
/// Water amount left
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Water amount left in fountain")]
public class FountainWaterLeft : BasicConditionalTask
{	
	public SharedObject buildingObject;   
	
	private Fountain building;

	public override void OnStart()
	{
		building = (Fountain)buildingObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// Success when the fountain reports water left, otherwise Failure.
		if (building.IsWaterLeft())
			return TaskStatus.Success;
		
		return TaskStatus.Failure;
	}
}
