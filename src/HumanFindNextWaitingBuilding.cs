/*
 * Asks the world event handler for the building with a waiting area nearest the human's position
 * and stores it in nextWaitingBuilding, failing when none is returned.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find the next building with waiting area.")]
public class HumanFindNextWaitingBuilding:BasicActionTask {
	public SharedObject humanObject;
	public SharedObject nextWaitingBuilding;
	private Human human;

	public override void OnStart(){
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate(){
		Building building = WorldEventHandler.Instance.GetNearestBuildingWithWaitingArea.Send (human.CachedTransform.position);
		if(building == null){
			return TaskStatus.Failure;
		}
		nextWaitingBuilding.Value = building;
		return TaskStatus.Success;
	}
}
