/*
 * Picks the nearest human from this human's home town who has committed a crime and is still free
 * to be dealt with. The search is centred on the human's job position, which OnStart also writes
 * into the shared fromPosition for other tasks to read. The result goes to humanResult, which is
 * left untouched when nothing qualifies.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find a criminal in range")]
public class HumanFindCriminalInRange : BasicActionTask
{
	public SharedObject humanObject;
	public SharedFloat radius;
	public SharedVector3 fromPosition;
	public SharedObject humanResult;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
		fromPosition.Value = human.JobPosition;
	}

	public override TaskStatus TaskUpdate()
	{
		List<Human> humansByTownId = WorldEventHandler.Instance.GetCreatures.Get().HumansByTownId(human.homeTownEntityId, true);
		// Zero stands for "nothing found yet", so the first candidate within the radius is always
		// taken.
		float nearestDistance = 0f;
		Human result = null;
		for (int i = 0; i < humansByTownId.Count; i++)
		{
			Human otherHuman = humansByTownId[i];
			// Candidates must have crimeDone set and be alive, outside, not occupied, not in
			// custody and not this human.
			if (!(otherHuman == this.human) && !otherHuman.IsOccupied() && otherHuman.crimeDone && !otherHuman.IsDead && !otherHuman.IsInside(null) && !otherHuman.inCustody)
			{
				float distance = Vector3.Distance(fromPosition.Value, otherHuman.CachedTransform.position);
				if (distance <= radius.Value && (nearestDistance == 0f || nearestDistance > distance))
				{
					result = otherHuman;
					nearestDistance = distance;
				}
			}
		}
		if (result == null)
		{
			return TaskStatus.Failure;
		}
		humanResult.Value = result;
		return TaskStatus.Success;
	}
}
