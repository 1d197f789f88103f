/*
 * Picks the nearest usable gibbet in the human's home town, writes it to buildingResult and
 * succeeds; it fails when the town has no gibbet that qualifies.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Find a free gibbet and return success.")]
public class GibbetFindFreeGibbet : BasicConditionalTask
{
	public SharedObject humanObject;
	public SharedObject buildingResult;

	Building building;
	Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		var buildings = WorldEventHandler.Instance.GetBuildings.Get().ByEntityType(EntityType.Gibbet, human.homeTownEntityId, false);
		if(buildings.Count == 0)
		{
			return TaskStatus.Failure;
		}

		Gibbet tmpGibbet = null;
		float tmpDistance = 0f;

		for (int i = 0; i < buildings.Count; i++)
		{
			var gibbet = (Gibbet)buildings[i];

			// A gibbet is skipped when it is destroyed, unfinished, occupied or already holding a
			// hung human.
			if(gibbet.IsDestroyed || gibbet.Unfinished)
			{
				continue;
			}

			if (gibbet.IsOccupied())
			{
				continue;
			}

			if(gibbet.HungHuman != null)
			{
				continue;
			}

			float distance = Vector3.Distance(human.CachedTransform.position, gibbet.CachedTransform.position);
			// Keeps the closest candidate so far; for example, distances of 12, 7 and 9 leave the
			// gibbet at 7.
			if(tmpDistance == 0f || distance < tmpDistance)
			{
				tmpGibbet = gibbet;
				tmpDistance = distance;
			}
		}

		// Every gibbet was filtered out, so buildingResult keeps its previous value.
		if(tmpGibbet == null)
		{
			return TaskStatus.Failure;
		}

		buildingResult.Value = tmpGibbet;

		return TaskStatus.Success;
	}
}
