/*
 * Sets or adds to the load step of one 1-based work position, or of every position, and then
 * optionally updates which stage objects are shown. The task always succeeds in one tick.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskDescription("Sets loadstep.")]
[TaskCategory("HoW")]
public class BuildingSetLoadstep : BasicActionTask{
    public SharedObject buildingObject;
    public SharedInt position;
	[Tooltip("Set step for all positions")]
	public SharedBool allPositions;
    public SharedInt step;
	[Tooltip("Add the amount in step to the position")]
	public SharedBool addStep;
	[Tooltip("Show Object with LoadStep index")]
	public SharedBool showObjectsWithLoadStepIdx;
	[Tooltip("Hide Object with LoadStep index")]
	public SharedBool hideObjectsWithLoadStepIdx;
	[Tooltip("Will added to the objects index calculation")]
	public SharedInt showObjectsIdxOffset;
    Building building;
	public override void OnStart(){
		building = (Building)buildingObject.Value;
	}
	public override TaskStatus TaskUpdate(){
		// With allPositions set, position is ignored for the step change; addStep adds step.Value
		// instead of assigning it.
		if(allPositions!=null && allPositions.Value){
			for(int i=0;i<building.workPositions.Length;i++)
			{
				if(addStep!=null && addStep.Value){
					building.workPositions[i].loadStep += step.Value;
				}else{
					building.workPositions[i].loadStep = step.Value;
				}
			}
		}else{
			if(addStep!=null && addStep.Value){
				building.workPositions[position.Value-1].loadStep+=step.Value;
			}else{
				building.workPositions[position.Value-1].loadStep=step.Value;
			}
		}

		if(showObjectsWithLoadStepIdx.Value){
			// For all positions, showing only hides every object of every position; no object is
			// turned on.
			if(allPositions!=null && allPositions.Value){
				for (int j = 0; j < building.workPositions.Length; j++) {
					for (int i = 0; i < building.workPositions[j].objects.Length; i++) {
						building.workPositions[j].objects[i].SetActive(false);
					}
				}
			}else{
				// This uses the same index rule as the production task: with loadStep 2 and offset
				// 1, object 2 is hidden and object 3 is shown, each only if the index lies within
				// the array.
				if(building.workPositions[position.Value-1].loadStep+showObjectsIdxOffset.Value-1>=0 && building.workPositions[position.Value-1].loadStep+showObjectsIdxOffset.Value-1<building.workPositions[position.Value-1].objects.Length){
					building.workPositions[position.Value-1].objects[building.workPositions[position.Value-1].loadStep+showObjectsIdxOffset.Value-1].SetActive(false);
				}
				if(building.workPositions[position.Value-1].objects.Length>building.workPositions[position.Value-1].loadStep+showObjectsIdxOffset.Value){
					building.workPositions[position.Value-1].objects[building.workPositions[position.Value-1].loadStep+showObjectsIdxOffset.Value].SetActive(true);
				}
			}
		}else if(hideObjectsWithLoadStepIdx.Value){
			// Hiding uses the offset alone as the index on the given position, regardless of the
			// load step and of allPositions.
			building.workPositions[position.Value-1].objects[showObjectsIdxOffset.Value].SetActive(false);
		}

		return TaskStatus.Success;
	}
}
