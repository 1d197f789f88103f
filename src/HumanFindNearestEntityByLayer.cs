/*
 * Finds the nearest free entity of a chosen type on a given layer, searching a sphere around the
 * human's job position. The entity component may sit on the collider itself or on its parent.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find the nearest entity by layer and radius.")]
public class HumanFindNearestEntityByLayer : BasicActionTask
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
		// The sphere is centred on the job position, but distances below are measured from the
		// human's current position.
		Collider[] colliders = Physics.OverlapSphere(human.JobPosition, radius, layer);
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
				// Falls back to the parent when the collider's own object has no GameEntity.
				entity = collider.transform.parent.GetComponent<GameEntity>();
			}
			// EntityType.None acts as a wildcard that accepts any type.
			if (!(entity == null) && (type == EntityType.None || entity.entityType == type))
			{
				float distance = Vector3.Distance(human.CachedTransform.position, collider.transform.position);
				if (nearestDistance == 0f || distance < nearestDistance)
				{
					// Occupied or used entities are skipped only after the distance test, so they
					// never block a farther free entity.
					if (!entity.IsOccupied() && !entity.used)
					{
						result = entity;
						nearestDistance = distance;
					}
				}
			}
		}
		// Writes null on failure so callers do not keep an old target.
		nearestEntity.Value = result;
		if (nearestEntity.Value == null)
		{
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}

	public override void OnDrawGizmos()
	{
	}
}
