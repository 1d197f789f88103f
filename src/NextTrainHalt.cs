/*
 * Behavior-tree action that picks a train's next stop. A train with no current station is sent to
 * the first station in the list. A train that already has a station clears it, reverses and heads
 * back to the start rail. With no stations at all, the task keeps running.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;




[TaskCategory("HoW")]
[TaskDescription("Set the transform of the next train halt")]
public class NextTrainHalt : BasicActionTask {
	private TrainController train;
	protected WorldEventHandler m_WorldEventHandler;


	public WorldEventHandler WorldEventHandler {
		get {
			// The handler is found once by a scene search and then cached.
			if (m_WorldEventHandler == null) {
				m_WorldEventHandler = (WorldEventHandler)GameObject.FindObjectOfType(typeof(WorldEventHandler));
			}
			return m_WorldEventHandler;
		}
	}

	public override void OnAwake()
	{
		train = GetComponent<TrainController>();
	}

	public override TaskStatus TaskUpdate()
	{
		List<Building> trainStations = WorldEventHandler.GetBuildings.Get().ByEntityType (EntityType.TrainStation, 0, false);
		if (trainStations.Count == 0) {
			return TaskStatus.Running;
		}
		int counter = 0;
		// The cast to TrainStation assumes every building returned for EntityType.TrainStation is
		// one.
		foreach (TrainStation station in trainStations) {
			counter++;
			if (train.currentTrainstationId == 0) {
				train.reverse = false;
				train.currentTrainstationId = station.EntityId;
				break;
			} else if (counter == trainStations.Count) {
				train.reverse = true;
				train.currentTrainstationId = 0;
				train.MoveTo(WorldEventHandler.StartRail.Get().CachedTransform.position);
			}
		}
		return TaskStatus.Success;
	}
}
