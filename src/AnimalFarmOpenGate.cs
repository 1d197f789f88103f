/*
 * Behavior tree action that calls OpenGate on the farm building cast at start and then succeeds at
 * once.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory ("HoW")]
[TaskDescription ("Opens the gate of a animalfarm.")]
public class AnimalFarmOpenGate : BasicActionTask {

		public SharedObject buildingObject;

		private AnimalFarm building;

		public override void OnStart ()
		{
				
				building = (AnimalFarm)buildingObject.Value;

		}

		public override TaskStatus TaskUpdate ()
		{
			
				building.OpenGate();

				return TaskStatus.Success;
		}

}
