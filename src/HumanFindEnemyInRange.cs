using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find an enemy in range")]
public class HumanFindEnemyInRange : BasicActionTask
{
	public SharedObject humanObject;
	public SharedFloat radius;
	public SharedFloat coolDown;
	public SharedObject entityResult;

	private Human human;

	private Creature existingEntity;

	private float timeGone;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
		timeGone = 0f;
	}

	public override TaskStatus TaskUpdate()
	{
		if (timeGone > coolDown.Value)
		{
			if (entityResult.Value != null)
			{
				existingEntity = (Creature)entityResult.Value;
			}
			else
			{
				existingEntity = null;
			}
			// The bit mask selects physics layers 14 and 17 (147456 = 16384 + 131072).
			Collider[] array = Physics.OverlapSphere(human.CachedTransform.position, radius.Value, 147456);
			if (array.Length == 0)
			{
				entityResult.Value = null;
				return TaskStatus.Running;
			}
			// Distance to the current target, kept so that a new aggressive animal replaces it
			// only when closer.
			float num = 0f;
			if (existingEntity != null)
			{
				num = Vector3.Distance(existingEntity.CachedTransform.position, human.CachedTransform.position);
			}
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].transform == human.CachedTransform)
				{
					continue;
				}
				GameEntity component = array[i].gameObject.GetComponent<GameEntity>();
				// Dead animals are skipped, and aggressive ones count only while the human is on
				// foot.
				if (component is Animal)
				{
					Animal animal = (Animal)component;
					if (animal.IsDead)
					{
						continue;
					}
					if (animal.animalType.aggressive && !human.isOnHorse)
					{
						float num2 = Vector3.Distance(array[i].transform.position, human.CachedTransform.position);
						if (existingEntity != null && num2 >= num)
						{
							continue;
						}
						entityResult.Value = component;
						return TaskStatus.Success;
					}
				}
				else if (human.Job != JobType.Lawman && component is Human)
				{
					Human otherHuman = (Human)component;
					if (otherHuman.Job != JobType.Lawman && otherHuman.HasGunOut && !otherHuman.isInside && otherHuman.status == HumanStatus.Fighting)
					{
						entityResult.Value = component;
						return TaskStatus.Success;
					}
				}
			}
			// Drops a target that has holstered its gun, died, or moved beyond the radius, so the
			// tree stops chasing it.
			if (existingEntity != null && ((existingEntity is Human && !((Human)existingEntity).HasGunOut) || existingEntity.IsDead || num > radius.Value))
			{
				entityResult.Value = null;
			}
			timeGone = 0f;
		}
		timeGone += Time.deltaTime;
		return TaskStatus.Running;
	}
}
