/*
 * Returns the nearest free entity of a chosen type on a given layer around the human's current
 * position. It uses the same logic as the job-position variant, differing only in the centre of
 * the overlap sphere.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find the nearest entity by layer and radius.")]
public class HumanFindNearestEntityByLayerAndType : BasicActionTask
{
	public SharedObject humanObject;

	public float radius;

	public LayerMask layer;

	public EntityType type;

	public SharedObject nearestEntity;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// Centred on the human itself, so the sphere and the distance ranking share the same
		// origin.
		Collider[] colliders = Physics.OverlapSphere(human.CachedTransform.position, radius, layer);
		if (colliders.Length == 0)
		{
			return TaskStatus.Failure;
		}
		GameEntity result = null;
		float nearestDistance = 0f;
		foreach (Collider collider in colliders)
		{
			GameEntity entity = collider.transform.GetComponent<GameEntity>();
			if (entity == null)
			{
				// Falls back to the parent's GameEntity when the collider carries none.
				entity = collider.transform.parent.GetComponent<GameEntity>();
			}
			// EntityType.None matches every type.
			if (!(entity == null) && (type == EntityType.None || entity.entityType == type))
			{
				float distance = Vector3.Distance(human.CachedTransform.position, collider.transform.position);
				// Zero marks "no result yet", so the first matching free entity is always taken.
				if (nearestDistance == 0f || distance < nearestDistance)
				{
					// Occupied or used entities are skipped after the distance check, so they
					// cannot block a farther free entity.
					if (!entity.IsOccupied() && !entity.used)
					{
						result = entity;
						nearestDistance = distance;
					}
				}
			}
		}
		nearestEntity.Value = result;
		if (nearestEntity.Value == null)
		{
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
