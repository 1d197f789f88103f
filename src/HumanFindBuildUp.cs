using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Behavior task that picks a random free build-up position on a given building for the builder and
/// stores it in foundOccupiePosition. A position qualifies only when it is unoccupied and the
/// building has a suitable animation for it.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Find next build up position for the builder")]
public class HumanFindBuildUp : BasicActionTask 
{
	public SharedObject forBuildingObject;
	public SharedObject humanObject;
	public SharedSystemObject foundOccupiePosition;

	Human human;
	Building forBuilding;

	List<OccupiePosition> foundPositions = new List<OccupiePosition>();

	public override void OnStart()
	{
		// The output is cleared first, so a failed search leaves null for later tasks.
		foundOccupiePosition.Value = null;
		human = (Human)humanObject.Value;
		forBuilding = (Building)forBuildingObject.Value;
		// The candidate list is emptied on each start, so positions from an earlier run are not
		// offered again.
		foundPositions.Clear();
	}

	public override TaskStatus TaskUpdate()
	{
		OccupiePosition buildUpPosition = null;
		for(int i=0;i<forBuilding.occupiePositions.Length;i++)
		{
			if(forBuilding.occupiePositions[i].Occupied)
				continue;

			if(!forBuilding.HasSuitableOccupieAnimation(forBuilding.occupiePositions[i]))
				continue;
				
			if(forBuilding.occupiePositions[i].type == OccupiedType.BuildUp)
				foundPositions.Add(forBuilding.occupiePositions[i]);
		}	

		if(foundPositions.Count == 0)
			return TaskStatus.Failure;

		// Random.Range with int arguments excludes the upper bound, so any index from 0 to Count-1
		// can be chosen.
		buildUpPosition = foundPositions[UnityEngine.Random.Range(0,foundPositions.Count)];

		foundOccupiePosition.Value = buildUpPosition;

		return TaskStatus.Success;	
	}
}
