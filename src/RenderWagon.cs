/*
 * Behavior tree action that shows the wagon for a 1-based cargo slot. It sets that wagon's wagon
 * type, resource type and amount from the train's matching cargo entry.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Render the wagon")]
public class RenderWagon : BasicActionTask {

	public SharedObject train;
	public SharedInt wagonPosition;
	TrainController trainController;

	public override void OnStart(){
		trainController = (TrainController)train.Value;
	}

	public override TaskStatus TaskUpdate () {
		// No resource -> skip wagon
		if(trainController.Cargo.Count < wagonPosition.Value){
			return TaskStatus.Failure;
		}

		// Load resource
		GameResource resource = trainController.Cargo[wagonPosition.Value-1];
		// Cargo slot 1 (index 0) maps to wagon position 2, the same +1 offset HideWagon uses.
		WagonController wagon = trainController.GetWagonByPosition((wagonPosition.Value + 1));
		if(wagon == null)
			return TaskStatus.Failure;
		wagon.Hide(false, false);
		wagon.SetWagonType(resource.ResourceType.wagonType);
		wagon.SetResourceType(resource.ResourceType.wagonType, resource.ResourceType.entityType, resource.Amount);

		return TaskStatus.Success;
	}
}
