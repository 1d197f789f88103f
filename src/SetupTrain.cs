/*
 * Behavior tree action that stores this object's TrainController in the shared train variable on
 * awake, so later tasks can cast it back.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Setup all variables for the train")]
public class SetupTrain : BasicActionTask {
	
	public SharedObject train;

	public override void OnAwake(){
		train.Value = GetComponent<TrainController>();
	}

	public override TaskStatus TaskUpdate () {

		return TaskStatus.Success;
	}
}
