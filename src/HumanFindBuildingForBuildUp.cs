/*
 * Behavior task that chooses which building in the human's home town a builder should work on and
 * stores it in buildingFound. A building qualifies when it is in service, not on fire, unfinished
 * or damaged, not stalled on missing resources without build-up storage, and has a free build-up
 * position. Among qualifying buildings a higher priority wins, and at equal priority the building
 * with the nearer free, animatable build-up position wins.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find next building for build up")]
public class HumanFindBuildingForBuildUp : BasicActionTask 
{
	public SharedObject humanObject;
	public SharedObject buildingFound;
	public SharedSystemObject ignoreOP; // ignore Occupie Position

	Human human;
	OccupiePosition ignore;

	public override void OnStart()
	{
		ignore = null;
		human = (Human)humanObject.Value;
		if(!ignoreOP.IsNone && ignoreOP.Value != null)
			ignore = (OccupiePosition)ignoreOP.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		var foundBuildings = GameBuildings.gb.ByTownId(human.homeTownEntityId);

		if(foundBuildings.Count == 0)
			return TaskStatus.Failure;
		
		float distance = 0;
		Building buildingFound = null;
		int prior = 0;

		for(int fb=0;fb<foundBuildings.Count;fb++)
		{
			// When a position to ignore is given, only the building that owns that position is
			// considered.
			if(ignore != null && ignore.entity != foundBuildings[fb])
				continue;

			if(foundBuildings[fb].IsOutOfService)
				continue;
			
			if((!foundBuildings[fb].Unfinished && !foundBuildings[fb].IsDamaged) 
				|| foundBuildings[fb].IsOnFire
				|| (foundBuildings[fb].Unfinished && (foundBuildings[fb].BuildUpResourcesMissing && !foundBuildings[fb].HasBuildUpStorage))
				|| !foundBuildings[fb].HasFreeOccupiePosition(OccupiedType.BuildUp, ignore))
				continue;
			
			for(int i=0;i<foundBuildings[fb].occupiePositions.Length;i++)
			{
				if(foundBuildings[fb].occupiePositions[i].Occupied)
					continue;

				if(!foundBuildings[fb].HasSuitableOccupieAnimation(foundBuildings[fb].occupiePositions[i]))
					continue;
					
				float newDistance = Vector3.Distance(foundBuildings[fb].occupiePositions[i].PositionTransform.position, human.CachedTransform.position);

				if(foundBuildings[fb].occupiePositions[i].type == OccupiedType.BuildUp)
				{
					// prior and distance both start at 0, so the first candidate is always taken;
					// after that, a higher priority replaces it, or the same priority at a shorter
					// distance. Example: priority 2 at distance 10 beats priority 1 at distance 3.
					if(prior < foundBuildings[fb].priority || distance == 0 || (distance > newDistance && prior == foundBuildings[fb].priority))
					{
						buildingFound = foundBuildings[fb];
						distance = newDistance;
						prior = foundBuildings[fb].priority;
					}
				}
			}
		}
		if(buildingFound == null)
			return TaskStatus.Failure;
		
		this.buildingFound.Value = buildingFound;
		return TaskStatus.Success;	
	}
}
