/*
 * Advances the work and load steps of a building's work positions each time it runs, for
 * production that grows in stages. Each position must pass filters on the listed positions, on
 * occupancy and on load-step range before its counters are increased. Once the work step reaches a
 * threshold, the load step rises, the work step resets and, optionally, the displayed stage object
 * changes. The task always succeeds.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskDescription("Add Loadsteps. For farms....")]
[TaskCategory("HoW")]
public class BuildingProduceWorkposition : BasicActionTask{
	public SharedObject buildingObject;
	[Tooltip("Only execute on this work positions")]
	public SharedInt[] forPositions;
	[Tooltip("Only change the work positions if occupied")]
	public SharedBool changeIfOccupied;
	[Tooltip("Start with execution if loadStep is this value")]
	public SharedInt startLoadStep;
	[Tooltip("End with execution if loadStep is this value")]
	public SharedInt endLoadStep;
	[Tooltip("Added WorkSteps each execute")]
	public SharedInt addWorkSteps;
	[Tooltip("Add WorkSteps to overall worksteps each execute?")]
	public SharedBool addWorkStepsToOverall;
	[Tooltip("Added WorkSteps to overall each execute")]
	public SharedInt addOverallWorkSteps;
	[Tooltip("Max overall WorkStep value")]
	public SharedInt maxOverallValue;
	[Tooltip("Added LoadSteps each execute")]
	public SharedInt addLoadSteps;
	[Tooltip("Add LoadStep if work step is this value")]
	public SharedInt addLoadStepIfWorkStepValue;
	[Tooltip("Add this value to LoadStep if load step is added")]
	public SharedInt addLoadStepValue;
	[Tooltip("Reset the work step to this value after load step was add")]
	public SharedInt resetWorkStepAfterAddLoadStepValue;
	[Tooltip("Show Object with LoadStep index")]
	public SharedBool showObjectsWithLoadStepIdx;
	[Tooltip("Will added to the objects index calculation")]
	public SharedInt showObjectsIdxOffset;

	Building building;
	public override void OnStart(){
		building = (Building)buildingObject.Value;
	}
	public override TaskStatus TaskUpdate(){

		// Entries in forPositions are 1-based, so an entry of 2 matches index 1; a null or empty
		// list applies the task to every position.
		for (int j = 0; j < building.workPositions.Length; j++) {
			if(forPositions != null && forPositions.Length>0){
				bool found = false;
				for(int i=0;i<forPositions.Length;i++){
					if(forPositions[i].Value-1==j){
						found = true;
					}
				}
				if(!found)
					continue;
			}
			
			if(changeIfOccupied.Value && !building.workPositions[j].occupied)
				continue;


			
			// A position is skipped below startLoadStep or exactly at endLoadStep. With start 0
			// and end 4, it stops changing once its load step reaches 4, but a load step above 4
			// would still be changed.
			if(building.workPositions[j].loadStep<startLoadStep.Value || building.workPositions[j].loadStep==endLoadStep.Value)
				continue;

            building.workPositions[j].loadStep += addLoadSteps.Value;
			building.workPositions[j].workStep += addWorkSteps.Value;
			// The overall step grows by addWorkSteps only while it is below maxOverallValue, and
			// this is tested before adding, so overall 9 with max 10 and an add of 3 reaches 12.
			// Otherwise, or when the flag is off, addOverallWorkSteps is added instead.
			if(addWorkStepsToOverall.Value && building.workPositions[j].overallWorkStep<maxOverallValue.Value){
				building.workPositions[j].overallWorkStep += addWorkSteps.Value;
			}else{
				building.workPositions[j].overallWorkStep += addOverallWorkSteps.Value;
			}

			// The direction of the threshold test follows the sign of addWorkSteps. With an add of
			// 1 and a threshold of 5, work step 4 becomes 5 and triggers. With an add of -1, it
			// triggers at 5 or below. An add of 0 never triggers.
			if((addWorkSteps.Value>0 && building.workPositions[j].workStep>=addLoadStepIfWorkStepValue.Value) || (addWorkSteps.Value<0 && building.workPositions[j].workStep<=addLoadStepIfWorkStepValue.Value)){
				building.workPositions[j].loadStep+=addLoadStepValue.Value;
				building.workPositions[j].workStep = resetWorkStepAfterAddLoadStepValue.Value;

				// This hides the object at loadStep+offset-1 and shows the one at loadStep+offset.
				// Example: loadStep 3 with offset 0 hides index 2 and shows index 3. Both bounds
				// are checked before hiding.
				if(showObjectsWithLoadStepIdx.Value){
					if(building.workPositions[j].loadStep+showObjectsIdxOffset.Value-1>=0 && building.workPositions[j].loadStep+showObjectsIdxOffset.Value-1<building.workPositions[j].objects.Length){
						building.workPositions[j].objects[building.workPositions[j].loadStep+showObjectsIdxOffset.Value-1].SetActive(false);
					}
					if(building.workPositions[j].objects.Length>building.workPositions[j].loadStep+showObjectsIdxOffset.Value){
						building.workPositions[j].objects[building.workPositions[j].loadStep+showObjectsIdxOffset.Value].SetActive(true);
					}
				}

			}
		}
		
		return TaskStatus.Success;
	}
}
