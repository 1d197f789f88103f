/*
 * Searches the human's home town cemeteries, in list order, for the first finished one with a free
 * work position. It stores the cemetery, that work position and its 1-based number in shared
 * variables for later tasks.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;

/// <summary>
/// Find a finished cemetery with a free, not yet filled hole
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Find cemetery with open hole.")]
public class CemeteryWithOpenHole : BasicActionTask 
{	
	public SharedObject humanObject;  
	public SharedObject cemetery;  
	public SharedSystemObject workPosition;
	public SharedInt workPositionNumber;

	private Human human;

	public override void OnStart() 
	{
		human = (Human)humanObject.Value;
	}
	
	public override TaskStatus TaskUpdate() 
	{
		// Cemeteries are fetched for the human's home town on every update.
		List<Building> buildings = WorldEventHandler.Instance.GetBuildings.Get().ByEntityType(EntityType.Cemetery, human.homeTownEntityId, false);

		for (int i = 0; i < buildings.Count; i++)
		{
			if (buildings[i].Unfinished)
				continue;

			// n counts positions from 1, so it always equals wp + 1 when a match is stored.
			int n = 0;

			for (int wp = 0; wp < buildings[i].workPositions.Length; wp++)
			{
				n++;

				// A position qualifies if it is not occupied and its loadStep is anything other
				// than 3. The first such position wins.
				if (!buildings[i].workPositions[wp].occupied && buildings[i].workPositions[wp].loadStep != 3)
				{
					cemetery.Value = buildings[i];
					workPosition.Value = buildings[i].workPositions[wp];
					workPositionNumber.Value = n;
					return TaskStatus.Success;
				}
			}
		}

		return TaskStatus.Failure;
	}
}
