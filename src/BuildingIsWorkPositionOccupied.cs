/*
 * Condition task reporting whether the building's work position is marked occupied; positions are
 * 1-based, so position 1 reads index 0, and the building is cached in OnStart.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("returns success if workposition is occupied.")]
[TaskCategory("HoW")]
public class BuildingIsWorkPositionOccupied : BasicConditionalTask{
    public SharedObject buildingObject;
    public SharedInt position;
    Building building;
	public override void OnStart(){
		building = (Building)buildingObject.Value;
	}
	public override TaskStatus TaskUpdate(){
        if (building.workPositions[position.Value - 1].occupied)
            return TaskStatus.Success;
		return TaskStatus.Failure;
	}
}
