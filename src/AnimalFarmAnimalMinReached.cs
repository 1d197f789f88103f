/*
 * Behavior tree condition on the farm building resolved at start: it succeeds once the current
 * animal count has reached the farm's minimum.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory ("HoW")]
[TaskDescription ("Returns Success if animal min reached.")]
public class AnimalFarmAnimalMinReached : BasicConditionalTask {

		public SharedObject buildingObject;

		private AnimalFarm building;

		public override void OnStart ()
		{
				
				building = (AnimalFarm)buildingObject.Value;

		}
		
		public override TaskStatus TaskUpdate ()
		{
		
				// Example: with minAnimals 2, a count of 1 fails, while 2 or more succeeds.
				return building.currentAnimals < building.minAnimals ? TaskStatus.Failure : TaskStatus.Success;
		}

}
