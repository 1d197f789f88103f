/*
 * Behavior tree action run at a station halt. It resolves the shared station object from its id,
 * moves the train's cargo into a shared list for later tasks, and empties the train's own cargo.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Setup all variables for further actions")]
public class PrepareStationHalt : BasicActionTask {
	
	public SharedObject train;
	public SharedSystemObjectList trainResourceContent;
	public SharedInt stationId;
	public SharedObject station;

	TrainController trainController;

	public override void OnAwake(){
		trainController = (TrainController)train.Value;
	}

	public override TaskStatus TaskUpdate () {
		//set target station object
		station.Value = GameBuildings.ById(stationId.Value);

		//backup transfer resources
		List<object> resourceBackup = new List<object>();
		// Copying into a new list first keeps these entries after Cargo.Clear runs below.
		foreach(GameResource r in trainController.Cargo){
			resourceBackup.Add(r);
		}
		trainResourceContent.Value = resourceBackup;

		//clear transfer train list
		trainController.Cargo.Clear();
		return TaskStatus.Success;
	}
}
