/*
 * Behavior tree action that adds the shared integer to the farm building's currentAnimals counter
 * and then succeeds. The building is cast from the shared object when the task starts.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory ("HoW")]
[TaskDescription ("Add value to currentAnimal of animal farm and return success.")]
public class AnimalFarmAddAnimal : BasicActionTask {

		public SharedObject buildingObject;
		public SharedInt value;

		private AnimalFarm building;

		public override void OnStart ()
		{
				
				building = (AnimalFarm)buildingObject.Value;

		}

		public override TaskStatus TaskUpdate ()
		{
		
				building.currentAnimals += value.Value;

				return TaskStatus.Success;
		}

}
