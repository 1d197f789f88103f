/*
 * Casts the shared building to Hall at start, then on each update asks it to run its bandit-camp
 * spawn check and reports Success.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Start bandit camp event")]
public class HallCampSpawner : BasicActionTask 
{
    public SharedObject buildingObject;

    Hall building;

	public override void OnStart()
	{
        building = (Hall)buildingObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
        building.CheckBanditCampSpawn();

		return TaskStatus.Success;
	}
}
