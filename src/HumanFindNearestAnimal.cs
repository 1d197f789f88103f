/*
 * Picks the nearest unoccupied animal inside an overlap sphere around the job position or the
 * human. Type filtering can include or exclude listed types. Gathering mode instead looks only for
 * healthy dead animals that still have meat or leather.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find the nearest animal by radius.")]
public class HumanFindNearestAnimal : BasicActionTask
{
	public SharedObject humanObject;

	[BehaviorDesigner.Runtime.Tasks.Tooltip("Take the human center for position instead of Jobposition")]
	public SharedBool fromHumanCenter;

	public SharedFloat radius;

	public EntityType[] filter;

	public SharedBool isNot;

	[BehaviorDesigner.Runtime.Tasks.Tooltip("Dead with meat")]
	public SharedBool forGathering;

	public SharedObject nearestEntity;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// Uses a fixed layer constant; the Animal component lives on the collider's parent.
		Collider[] colliders = Physics.OverlapSphere((!fromHumanCenter.Value) ? human.JobPosition : human.RawCachedTransform.position, radius.Value, 131072);
		if (colliders.Length == 0)
		{
			return TaskStatus.Failure;
		}
		Animal result = null;
		float nearestDistance = 0f;
		foreach (Collider collider in colliders)
		{
			float distance = Vector3.Distance(human.CachedTransform.position, collider.transform.position);
			Animal animal = collider.transform.parent.GetComponent<Animal>();
			// In gathering mode an animal must be dead, have some meat or leather, and have a
			// disease value of 0.
			if (forGathering.Value && (!animal.IsDead || (animal.MeatAmount == 0 && animal.LeatherAmount == 0) || animal.disease != 0))
			{
				continue;
			}
			if (filter != null && filter.Length > 0)
			{
				// With isNot false only listed types pass, since a match flips excluded to false;
				// with isNot true a match flips it to true, so listed types are dropped.
				bool excluded = !isNot.Value;
				for (int j = 0; j < filter.Length; j++)
				{
					if (filter[j] == animal.entityType)
					{
						excluded = isNot.Value;
					}
				}
				if (excluded)
				{
					continue;
				}
			}
			if (nearestDistance == 0f || distance < nearestDistance)
			{
				// Outside gathering mode dead animals are skipped; in gathering mode only dead
				// ones reach this point.
				if ((forGathering.Value && animal.IsDead) || !animal.IsDead)
				{
					// The occupancy check comes after the distance check, so a closer occupied
					// animal does not block a farther free one.
					if (!animal.IsOccupied())
					{
						result = animal;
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

	public override void OnDrawGizmos()
	{
	}
}
