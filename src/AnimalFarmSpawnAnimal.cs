/*
 * Behavior tree action that calls SpawnAnimal on the farm building cast at start and then
 * succeeds. The building, not this task, chooses what is spawned.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory ("HoW")]
[TaskDescription ("Spawn animal and return success.")]
public class AnimalFarmSpawnAnimal : BasicActionTask {

		public SharedObject buildingObject;
		public GameObject animalPrefab;

		private AnimalFarm building;

		public override void OnStart ()
		{
				
				building = (AnimalFarm)buildingObject.Value;

		}

		public override TaskStatus TaskUpdate ()
		{
			
				building.SpawnAnimal();

				return TaskStatus.Success;
		}

}
