/*
 * Behavior tree condition on the farm building resolved at start: it succeeds when the current
 * animal count has reached the farm's maximum.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory ("HoW")]
[TaskDescription ("Returns Success if animal limit reached.")]
public class AnimalFarmAnimalLimitReached : BasicConditionalTask {

		public SharedObject buildingObject;

		private AnimalFarm building;

		public override void OnStart ()
		{
				
				building = (AnimalFarm)buildingObject.Value;

		}
		
		public override TaskStatus TaskUpdate ()
		{
		
				// Example: with maxAnimals 5, a count of 4 fails, while 5 or more succeeds.
				return building.currentAnimals < building.maxAnimals ? TaskStatus.Failure : TaskStatus.Success;
		}

}
