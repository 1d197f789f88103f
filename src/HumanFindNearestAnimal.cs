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
		// Layer 17 (131072); the Animal component is read from the collider's parent.
		Collider[] array = Physics.OverlapSphere((!fromHumanCenter.Value) ? human.JobPosition : human.RawCachedTransform.position, radius.Value, 131072);
		if (array.Length == 0)
		{
			return TaskStatus.Failure;
		}
		Animal animal = null;
		float num = 0f;
		Collider[] array2 = array;
		foreach (Collider collider in array2)
		{
			float num2 = Vector3.Distance(human.CachedTransform.position, collider.transform.position);
			Animal component = collider.transform.parent.GetComponent<Animal>();
			// When gathering, only dead, disease-free animals that still have meat or leather are
			// kept.
			if (forGathering.Value && (!component.IsDead || (component.MeatAmount == 0 && component.LeatherAmount == 0) || component.disease != 0))
			{
				continue;
			}
			if (filter != null && filter.Length > 0)
			{
				// With isNot false the filter is an allow list; with isNot true it is a deny list.
				bool flag = !isNot.Value;
				for (int j = 0; j < filter.Length; j++)
				{
					if (filter[j] == component.entityType)
					{
						flag = isNot.Value;
					}
				}
				if (flag)
				{
					continue;
				}
			}
			if (num == 0f || num2 < num)
			{
				// Living animals always qualify; dead ones only when gathering, and occupied
				// animals are never picked.
				if ((forGathering.Value && component.IsDead) || !component.IsDead)
				{
					if (!component.IsOccupied())
					{
						animal = component;
						num = num2;
					}
				}
			}
		}
		nearestEntity.Value = animal;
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
