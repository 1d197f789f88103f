/*
 * Behavior tree action that calls RandomDieAnimal on the farm building cast at start and then
 * succeeds at once.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory ("HoW")]
[TaskDescription ("Die last animal of animal farm and return success.")]
public class AnimalFarmRandomDie : BasicActionTask {

	public SharedObject buildingObject;
		
	private AnimalFarm building;

	public override void OnStart ()
	{
		
		building = (AnimalFarm)buildingObject.Value;

	}
	
	public override TaskStatus TaskUpdate ()
	{		
		building.RandomDieAnimal();
		return TaskStatus.Success;
	}

}
