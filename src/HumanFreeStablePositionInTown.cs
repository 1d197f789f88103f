/*
 * Finds the nearest free horse position inside any finished stable in the human's home town and
 * stores it in resultOccupiePosition. Every position of every stable is scanned, and the closest
 * one wins.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Free stable occupie position in town?.")]
public class HumanFreeStablePositionInTown : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// A home town id of zero or less means the human belongs to no town.
		if (this.human.homeTownEntityId <= 0) return TaskStatus.Failure;

		// The list is replaced on each tick by the lookup's result, so the list created with the
		// field is not kept.
		this.stables = WorldEventHandler.Instance.GetBuildings.Get().ByEntityType(EntityType.Stable, this.human.homeTownEntityId);
		
		if (this.stables.Count == 0) return TaskStatus.Failure;

		float dist = 0;
		OccupiePosition result = null;
		
		for(int i = 0; i < this.stables.Count; i++) {
			Building stable = this.stables[i];
			
			if (stable.Unfinished) continue;
			
			if (stable.occupiePositions.Length == 0) continue;

			for(int j = 0; j < stable.occupiePositions.Length; j++) {
				// Only positions marked as inside the stable are candidates.
				if (!stable.occupiePositions[j].isInside) continue;

				float d = Vector3.Distance(this.human.CachedTransform.position, stable.occupiePositions[j].PositionTransform.position);

				if (stable.occupiePositions[j].type == OccupiedType.Horse && !stable.occupiePositions[j].Occupied) {
					// A dist of 0 marks that nothing has been chosen yet. With free horse
					// positions at 12 and 7 units, 12 is taken first and then 7 replaces it.
					if (dist == 0 || d < dist) {
						result = stable.occupiePositions[j];
						dist = d;
						continue;
					}
				}
			}
		}

		if (result == null) return TaskStatus.Failure;

		this.resultOccupiePosition.Value = result;

		return TaskStatus.Success;
	}

	public SharedObject humanObject;
	public SharedSystemObject resultOccupiePosition;
	
	private Human human;
	private List<Building> stables = new List<Building>();
}
