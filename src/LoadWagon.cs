/*
 * Behavior tree action that caches the shared train and station when it starts, and its update
 * succeeds immediately. Its two private helpers look up a GameResource in the shared cargo list,
 * one by entity type and one by slot position.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Load wagon with resources")]
public class LoadWagon : BasicActionTask {
	public SharedObject train;
	public SharedInt slotPosition;
	public SharedObject station;
	public SharedSystemObjectList cargoList;
	public SharedInt nextStationId;
	public SharedInt currentStationId;

	TrainController trainController;
	TrainStation trainStation;

	public override void OnStart(){
		trainController = (TrainController)train.Value;
		trainStation = (TrainStation)station.Value;
	}

	public override TaskStatus TaskUpdate () {
		return TaskStatus.Success;
	}

	private GameResource GetResourceFromCargo(EntityType type){
		foreach(GameResource resource in cargoList.Value){
			if(resource.ResourceType.entityType == type){
				return resource;
			}
		}
		return null;
	}

	/// <summary>
	/// Positions are 1-based, so position 1 reads index 0. A position above the list count returns
	/// null.
	/// </summary>
	private GameResource GetResourceFromCargoBySlotPosition(int position){
		if(position > cargoList.Value.Count){
			return null;
		}
		GameResource resource = (GameResource)cargoList.Value[position-1];
		if(resource != null){
			return resource;
		}else{
			return null;
		}
	}
}
