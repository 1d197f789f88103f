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
		// Layer 14 (16384); the Human component is read from each collider's parent.
		Collider[] array = Physics.OverlapSphere(human.CachedTransform.position, radius, 16384);
		if (array.Length == 0)
		{
			return TaskStatus.Failure;
		}
		Human result = null;
		float num = 0f;
		for (int i = 0; i < array.Length; i++)
		{
			Human component = array[i].transform.parent.GetComponent<Human>();
			// Only humans in the given status whose statusTime has reached at least statusTime are
			// kept.
			if (!(component == human) && component.status == status && !(component.statusTime < statusTime.Value))
			{
				float num2 = Vector3.Distance(human.CachedTransform.position, array[i].transform.position);
				if (num == 0f || num2 < num)
				{
					if (!component.IsDead)
					{
						result = component;
						num = num2;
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
