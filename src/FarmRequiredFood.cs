/*
 * Reads how much food an AnimalFarm needs and stores it in a shared int, limited to a fixed range
 * for the tree.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Get amount of food required
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Get amount of food required")]
public class FarmRequiredFood : BasicActionTask
{	
	public SharedObject buildingObject;
	public SharedInt food;

	private AnimalFarm building;

	public override void OnStart()
	{
		building = (AnimalFarm)buildingObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		int amount = building.RequiredFoodAmount;

		// Clamps to 1..5: a need of 0 gives 1, 8 gives 5, and 3 stays 3, so the value is never
		// zero.
		food.Value = Mathf.Clamp(amount, 1, 5);

		return TaskStatus.Success;
	}
}
