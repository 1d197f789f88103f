/*
 * Finds the nearest other living human inside a fixed-layer sphere whose status equals the wanted
 * status and has lasted at least statusTime.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find the nearest human.")]
public class HumanFindNearestHuman : BasicActionTask
{
	public SharedObject humanObject;

	public float radius;

	public HumanStatus status;

	public SharedFloat statusTime;

	public SharedObject nearestHuman;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		Collider[] colliders = Physics.OverlapSphere(human.CachedTransform.position, radius, 16384);
		if (colliders.Length == 0)
		{
			return TaskStatus.Failure;
		}
		Human result = null;
		float nearestDistance = 0f;
		for (int i = 0; i < colliders.Length; i++)
		{
			// The Human component is taken from the collider's parent.
			Human otherHuman = colliders[i].transform.parent.GetComponent<Human>();
			// A statusTime of 3 accepts humans whose status has lasted 3 or more.
			if (!(otherHuman == human) && otherHuman.status == status && !(otherHuman.statusTime < statusTime.Value))
			{
				float distance = Vector3.Distance(human.CachedTransform.position, colliders[i].transform.position);
				// Zero marks "no result yet"; dead humans are rejected only after the distance
				// check.
				if (nearestDistance == 0f || distance < nearestDistance)
				{
					if (!otherHuman.IsDead)
					{
						result = otherHuman;
						nearestDistance = distance;
					}
				}
			}
		}
		nearestHuman.Value = result;
		if (nearestHuman.Value == null)
		{
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
