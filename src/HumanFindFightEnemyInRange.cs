/*
 * Chooses the nearest town member who can be picked as a fight opponent within a radius. The
 * search centres on the human's own position, which OnStart captures once into the shared
 * fromPosition. Matches are written to humanResult, which is left as it was on failure.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find a fight enemy in range")]
public class HumanFindFightEnemyInRange : BasicActionTask
{
	public SharedObject humanObject;
	public SharedFloat radius;
	public SharedVector3 fromPosition;
	public SharedBool includeHorses;
	public SharedObject humanResult;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
		// Captured only at start, so later movement during the task does not move the search
		// centre.
		fromPosition.Value = human.RawCachedTransform.position;
	}

	public override TaskStatus TaskUpdate()
	{
		List<Human> humansByTownId = WorldEventHandler.Instance.GetCreatures.Get().HumansByTownId(human.homeTownEntityId, true);
		float nearestDistance = 0f;
		Human result = null;
		for (int i = 0; i < humansByTownId.Count; i++)
		{
			Human otherHuman = humansByTownId[i];
			// Rejects anyone already fighting, busy, criminal, of lawman type, dead, inside, in
			// custody, working, or on horseback unless includeHorses is set.
			if (otherHuman != this.human && (includeHorses.Value || !otherHuman.isOnHorse) && otherHuman.status != HumanStatus.Fighting && !otherHuman.IsOccupied() && !otherHuman.crimeDone && otherHuman.HumanType.entityType != EntityType.Lawman && !otherHuman.IsDead && !otherHuman.IsInside(null) && !otherHuman.inCustody && !otherHuman.isWorking)
			{
				float distance = Vector3.Distance(fromPosition.Value, otherHuman.RawCachedTransform.position);
				// Zero means "nothing yet", so the first candidate within the radius is always
				// accepted.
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
