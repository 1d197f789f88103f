/*
 * Behavior tree action that adds the shared value to the workStep of one of the building's work
 * positions and then succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory ("HoW")]
[TaskDescription ("Add value to workstep.")]
public class BuildingAddWorkstep : BasicActionTask {

		public SharedObject buildingObject;
		public SharedInt position;
		public SharedInt value;
		
		private Building building;

		public override void OnStart ()
		{
				
				building = (Building)buildingObject.Value;

		}

		public override TaskStatus TaskUpdate ()
		{

				// The position is one-based, so position 2 updates workPositions[1]; 0 or a value
				// past the end throws.
				building.workPositions[position.Value-1].workStep += value.Value;

				return TaskStatus.Success;
		}

	}
