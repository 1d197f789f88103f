/*
 * Behavior tree action that casts a farm building and a farm animal from shared objects at start.
 * It passes the animal to the farm's ReduceFarmAnimalCount and then succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory ("HoW")]
[TaskDescription ("Reduce value of currentAnimal of animal farm and return success.")]
public class AnimalFarmReduceAnimal : BasicActionTask {

		public SharedObject buildingObject;
		public SharedObject animalObject;

		private AnimalFarm building;
		private FarmAnimal animal;

		public override void OnStart ()
		{
				
				building = (AnimalFarm)buildingObject.Value;
				animal = (FarmAnimal)animalObject.Value;

		}

		public override TaskStatus TaskUpdate ()
		{
				building.ReduceFarmAnimalCount(animal);
				return TaskStatus.Success;
		}

}
