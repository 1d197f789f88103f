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
		// Unlike HumanFindNearestEntityByLayer, the sphere is centred on the human's current
		// position.
		Collider[] array = Physics.OverlapSphere(human.CachedTransform.position, radius, layer);
		if (array.Length == 0)
		{
			return TaskStatus.Failure;
		}
		GameEntity gameEntity = null;
		float num = 0f;
		Collider[] array2 = array;
		foreach (Collider collider in array2)
		{
			GameEntity gameEntity2 = ((Component)collider.transform).GetComponent<GameEntity>();
			if (gameEntity2 == null)
			{
				gameEntity2 = ((Component)collider.transform.parent).GetComponent<GameEntity>();
			}
			// EntityType.None accepts any type.
			if (!(gameEntity2 == null) && (type == EntityType.None || gameEntity2.entityType == type))
			{
				float num2 = Vector3.Distance(human.CachedTransform.position, collider.transform.position);
				if (num == 0f || num2 < num)
				{
					// Only entities that are neither occupied nor used are taken.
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
}
