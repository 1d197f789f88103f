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
		// The sphere is centred on the job position, but distances are measured from the human's
		// body.
		Collider[] array = Physics.OverlapSphere(human.JobPosition, radius, layer);
		if (array.Length == 0)
		{
			return TaskStatus.Failure;
		}
		GameEntity gameEntity = null;
		float num = 0f;
		Collider[] array2 = array;
		foreach (Collider collider in array2)
		{
			// The entity is looked up on the collider's own object first, then on its parent, so a
			// collider without either throws.
			GameEntity gameEntity2 = ((Component)collider.transform).GetComponent<GameEntity>();
			if (gameEntity2 == null)
			{
				gameEntity2 = ((Component)collider.transform.parent).GetComponent<GameEntity>();
			}
			// EntityType.None means any entity type.
			if (!(gameEntity2 == null) && (type == EntityType.None || gameEntity2.entityType == type))
			{
				float num2 = Vector3.Distance(human.CachedTransform.position, collider.transform.position);
				if (num == 0f || num2 < num)
				{
					// Occupied or used entities are skipped, so the result is free to claim.
					if (!gameEntity2.IsOccupied() && !gameEntity2.used)
					{
						gameEntity = gameEntity2;
						num = num2;
					}
				}
			}
		}
		nearestEntity.Value = gameEntity;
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
