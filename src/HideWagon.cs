/*
 * Behavior tree action that hides one wagon of the shared train. It succeeds even when no wagon
 * exists at that position.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Hide specific wagon")]
public class HideWagon : BasicActionTask {

	public SharedObject train;
	public SharedInt wagonPosition;
	TrainController trainController;

	public override void OnAwake(){
		trainController = (TrainController)train.Value;
	}

	public override TaskStatus TaskUpdate () {
		// Wagon positions are offset by one from the shared slot value.
		WagonController wagon = trainController.GetWagonByPosition((wagonPosition.Value + 1));
		if(wagon != null){
			wagon.Hide(true, false);
		}
		return TaskStatus.Success;
	}
}
