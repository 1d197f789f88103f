/*
 * Behavior tree action that reads the farm's required food amount into a shared integer and a
 * shared float, then succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory ("HoW")]
[TaskDescription ("Get amount of food required")]
public class AnimalFarmGetFoodAmount : BasicActionTask {

		public SharedObject buildingObject;
		public SharedInt food;
		public SharedFloat foodFloat;

		private AnimalFarm building;

		public override void OnStart ()
		{
				
				building = (AnimalFarm)buildingObject.Value;

		}

		public override TaskStatus TaskUpdate ()
		{
			
				food.Value = building.RequiredFoodAmount;
				// The float copy gives float-typed tasks the same amount; for example, 12 becomes
				// 12.0.
				foodFloat.Value = food.Value;
				return TaskStatus.Success;
		}

}
