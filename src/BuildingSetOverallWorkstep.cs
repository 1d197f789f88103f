/*
 * Action task that assigns step to the overall work step of the building's work position at the
 * 1-based position index, then succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Sets overall workstep.")]
[TaskCategory("HoW")]
public class BuildingSetOverallWorkstep : BasicActionTask{
    public SharedObject buildingObject;
    public SharedInt position;
    public SharedInt step;
    Building building;
	public override void OnStart(){
		building = (Building)buildingObject.Value;
	}
	public override TaskStatus TaskUpdate(){
        building.workPositions[position.Value - 1].overallWorkStep = step.Value;
		return TaskStatus.Success;
	}
}
