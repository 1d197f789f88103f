/*
 * Behavior tree action that copies the size of the farm's animal list into a shared integer and
 * then succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory ("HoW")]
[TaskDescription ("Returns animal count.")]
public class AnimalFarmGetAnimalCount : BasicActionTask {

		public SharedObject buildingObject;
		public SharedInt animalCount;

		private AnimalFarm building;

		public override void OnStart ()
		{
				building = (AnimalFarm)buildingObject.Value;
		}

		public override TaskStatus TaskUpdate ()
		{			
				// This counts list entries, not the separate currentAnimals counter that other
				// tasks change.
				animalCount.Value = building.farmAnimals.Count;
				return TaskStatus.Success;
		}

}
