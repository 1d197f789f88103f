/*
 * Picks the first sheep on a sheep farm that is ready to shave. OnStart clears the result and
 * caches the human and the farm, and TaskUpdate scans the farm's animals in list order.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Get sheep to shave from farm.")]
public class HumanFindSheepToShave : BasicActionTask
{
	public override void OnStart()
	{
		// The result is cleared first, so a failed search leaves null instead of a sheep from an
		// earlier run.
		this.sheepResultObject.Value = null;
		
		this.human = (Human)this.humanObject.Value;
		this.farm = (Sheepfarm)this.farmBuildingObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		if (this.farm.farmAnimals.Count == 0) return TaskStatus.Failure;

		for (int i = 0; i < this.farm.farmAnimals.Count; i++) {
			// Each farm animal is cast to Sheep before its ReadyToShave flag is read.
			Sheep sheep = (Sheep)this.farm.farmAnimals[i];
			if (sheep.ReadyToShave) {
				this.sheepResultObject.Value = sheep;
				return TaskStatus.Success;
			}
		}

		return TaskStatus.Failure;
	}

	public SharedObject humanObject;
	public SharedObject farmBuildingObject;
	public SharedObject sheepResultObject;
	
	private Human human;
	private Sheepfarm farm;
}
