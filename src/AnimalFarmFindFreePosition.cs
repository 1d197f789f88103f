/*
 * Behavior tree action that writes the point returned by the farm's GetAnimalAreaPoint into a
 * shared vector, where later tasks can read it, and then succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory ("HoW")]
[TaskDescription ("Return free position and return success.")]
public class AnimalFarmFindFreePosition : BasicActionTask {

		public SharedObject buildingObject;
		public SharedVector3 freePosition;

		private AnimalFarm building;

		public override void OnStart ()
		{
				
				building = (AnimalFarm)buildingObject.Value;

		}

		public override TaskStatus TaskUpdate ()
		{			
				freePosition.Value = building.GetAnimalAreaPoint();
				return TaskStatus.Success;
		}

	}
