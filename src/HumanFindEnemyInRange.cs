/*
 * Watches for a threat near a human and keeps running, rescanning only once the cooldown has
 * elapsed. A physics overlap sphere finds aggressive living animals and, for non-lawmen, armed
 * fighting humans. The current target in entityResult is kept, replaced or cleared depending on
 * each scan.
 */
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

	/// <summary>
	/// Seconds since the last scan; reset in OnStart and after each scan.
	/// </summary>
	private float timeGone;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
		timeGone = 0f;
	}

	public override TaskStatus TaskUpdate()
	{
		// The check comes before the increment, so with coolDown 1 and deltaTime 0.4 timeGone
		// reads 0, 0.4 and 0.8 and then 1.2, so the scan happens on the fourth update.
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
			Collider[] colliders = Physics.OverlapSphere(human.CachedTransform.position, radius.Value, 147456);
			if (colliders.Length == 0)
			{
				entityResult.Value = null;
				return TaskStatus.Running;
			}
			// Stays 0 when there is no current target.
			float existingDistance = 0f;
			if (existingEntity != null)
			{
				existingDistance = Vector3.Distance(existingEntity.CachedTransform.position, human.CachedTransform.position);
			}
			for (int i = 0; i < colliders.Length; i++)
			{
				if (colliders[i].transform == human.CachedTransform)
				{
					continue;
				}
				GameEntity entity = colliders[i].gameObject.GetComponent<GameEntity>();
				if (entity is Animal)
				{
					Animal animal = (Animal)entity;
					if (animal.IsDead)
					{
						continue;
					}
					if (animal.animalType.aggressive && !human.isOnHorse)
					{
						float distance = Vector3.Distance(colliders[i].transform.position, human.CachedTransform.position);
						// An animal only replaces an existing target when it is strictly closer
						// than that target.
						if (existingEntity != null && distance >= existingDistance)
						{
							continue;
						}
						entityResult.Value = entity;
						return TaskStatus.Success;
					}
				}
				else if (human.Job != JobType.Lawman && entity is Human)
				{
					Human otherHuman = (Human)entity;
					if (otherHuman.Job != JobType.Lawman && otherHuman.HasGunOut && !otherHuman.isInside && otherHuman.status == HumanStatus.Fighting)
					{
						entityResult.Value = entity;
						return TaskStatus.Success;
					}
				}
			}
			// With no new threat found, the old target is dropped if it is a human whose gun is
			// away, if it is dead, or if it was farther than the radius at the start of this scan.
			if (existingEntity != null && ((existingEntity is Human && !((Human)existingEntity).HasGunOut) || existingEntity.IsDead || existingDistance > radius.Value))
			{
				entityResult.Value = null;
			}
			timeGone = 0f;
		}
		timeGone += Time.deltaTime;
		return TaskStatus.Running;
	}
}
