/*
 * Scans the global list of entities of one type and picks the nearest non-despawned one whose
 * occupied state matches the occupied flag. The search is taken from the human's raw position.
 * OnStart clears the output first, so a failed run leaves it null.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;

[TaskCategory("HoW")]
[TaskDescription("Find the nearest entity by type and radius.")]
public class HumanFindNearestEntityByType : BasicActionTask
{
	public SharedObject humanObject;

	public SharedFloat radius;

	public EntityType type;

	public SharedBool occupied;

	public SharedObject nearestEntity;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
		nearestEntity.Value = null;
	}

	public override TaskStatus TaskUpdate()
	{
		float nearestDistance = 0f;
		List<GameEntity> entitiesByEntityType = GameManager.GetEntitiesByEntityType(type);
		for (int i = 0; i < entitiesByEntityType.Count; i++)
		{
			// With occupied false only free entities qualify; with occupied true only occupied
			// ones do.
			if (!entitiesByEntityType[i].IsDespawned && ((!occupied.Value && !entitiesByEntityType[i].IsOccupied()) || (occupied.Value && entitiesByEntityType[i].IsOccupied())))
			{
				float distance = UnityEngine.Vector3.Distance(human.RawCachedTransform.position, entitiesByEntityType[i].CachedTransform.position);
				// A radius of 0 means no range limit; zero in nearestDistance means "nothing found
				// yet".
				if ((radius.Value == 0f || distance <= radius.Value) && (nearestDistance == 0f || nearestDistance > distance))
				{
					// The output is written as soon as a closer match is seen, so the last write
					// is the nearest.
					nearestEntity.Value = entitiesByEntityType[i];
					nearestDistance = distance;
				}
			}
		}
		if (nearestEntity.Value != null)
		{
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
