using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find the nearest fallen tree by radius.")]
public class HumanFindFallenTree : BasicActionTask
{
	public SharedObject humanObject;

	[BehaviorDesigner.Runtime.Tasks.Tooltip("Take the human center for position instead of Jobposition")]
	public SharedBool fromHumanCenter;

	public SharedFloat radius;

	public SharedObject nearestEntity;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// Layer 27 (134217728); the tree component is read from the collider's parent, so every
		// collider on that layer needs a GameTree parent.
		Collider[] array = Physics.OverlapSphere((!fromHumanCenter.Value) ? human.JobPosition : human.RawCachedTransform.position, radius.Value, 134217728);
		if (array.Length == 0)
		{
			return TaskStatus.Failure;
		}
		GameTree gameTree = null;
		float num = 0f;
		Collider[] array2 = array;
		foreach (Collider collider in array2)
		{
			// Distance is always measured from the human's body, even when the sphere is centred
			// on the job position.
			float num2 = Vector3.Distance(human.CachedTransform.position, collider.transform.position);
			GameTree component = collider.transform.parent.GetComponent<GameTree>();
			// A cut tree that is not yet fallen is counted on each scan; after more than two
			// checks it is marked fallen and becomes a candidate.
			if (!component.fallen || component.taken)
			{
				if (component.cut && !component.fallen && component.checkFallenCounter > 2)
				{
					component.fallen = true;
				}
				else
				{
					if (!component.cut || component.fallen)
					{
						continue;
					}
					component.checkFallenCounter++;
					continue;
				}
			}
			if (num == 0f || num2 < num)
			{
				gameTree = component;
				num = num2;
			}
		}
		nearestEntity.Value = gameTree;
		if (nearestEntity.Value == null)
		{
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
