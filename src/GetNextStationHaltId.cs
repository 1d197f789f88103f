/*
 * Behavior tree action that picks the next train station in the order of the building list. A
 * current id of 0 means "before the first station", and the step after the last station wraps back
 * to 0.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set the next station id")]
public class GetNextStationHaltId : BasicActionTask {
	public SharedInt currentStationId;
	public SharedInt nextStationId;

	protected WorldEventHandler m_WorldEventHandler;

	public WorldEventHandler WorldEventHandler
	{
		get
		{
			if (m_WorldEventHandler == null)
			{
				m_WorldEventHandler =  UnityEngine.Object.FindObjectOfType(typeof(WorldEventHandler)) as WorldEventHandler;
			}
			return m_WorldEventHandler;
		}
	}

	public override TaskStatus TaskUpdate () {
		List<Building> trains = this.WorldEventHandler.GetBuildings.Get().ByEntityType(EntityType.TrainStation);
		// With no stations yet, the task keeps running until one exists.
		if(trains.Count == 0){
			return TaskStatus.Running;
		}
		if(currentStationId.Value == 0){
			nextStationId.Value = trains[0].EntityId;
			return TaskStatus.Success;
		}
		if(currentStationId.Value == trains[trains.Count-1].EntityId){
			nextStationId.Value = 0;
			return TaskStatus.Success;
		}
		int i = 0;
		foreach(TrainStation train in trains){
			if(currentStationId.Value == train.EntityId){
				// For example, stations with ids 4, 7 and 9 and a current id of 7 give 9. The
				// last-element check above keeps i + 1 in range, and an id not in the list ends in
				// Failure.
				nextStationId.Value = trains[i + 1].EntityId;
				return TaskStatus.Success;
			}
			i++;
		}
		return TaskStatus.Failure;
	}
}
