/*
 * Finds the nearest fallen tree that is not taken, using an overlap sphere around the job position
 * or the human. Cut trees that have not yet fallen are counted on each scan and only promoted to
 * fallen after enough sightings.
 */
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
		// The mask is a fixed layer constant; the tree component sits on the collider's parent.
		Collider[] colliders = Physics.OverlapSphere((!fromHumanCenter.Value) ? human.JobPosition : human.RawCachedTransform.position, radius.Value, 134217728);
		if (colliders.Length == 0)
		{
			return TaskStatus.Failure;
		}
		GameTree result = null;
		float nearestDistance = 0f;
		foreach (Collider collider in colliders)
		{
			// Distance is measured from the human even when the sphere is centred on the job
			// position.
			float distance = Vector3.Distance(human.CachedTransform.position, collider.transform.position);
			GameTree tree = collider.transform.parent.GetComponent<GameTree>();
			if (!tree.fallen || tree.taken)
			{
				// A cut tree's counter goes 0, 1, 2, 3 over three scans; on the fourth scan it
				// exceeds 2, is marked fallen and falls through to the distance check below.
				if (tree.cut && !tree.fallen && tree.checkFallenCounter > 2)
				{
					tree.fallen = true;
				}
				else
				{
					// Trees that are uncut, or already fallen but taken, are skipped without
					// counting.
					if (!tree.cut || tree.fallen)
					{
						continue;
					}
					tree.checkFallenCounter++;
					continue;
				}
			}
			if (nearestDistance == 0f || distance < nearestDistance)
			{
				result = tree;
				nearestDistance = distance;
			}
		}
		nearestEntity.Value = result;
		if (nearestEntity.Value == null)
		{
			return TaskStatus.Failure;
		}
		return TaskStatus.Success;
	}
}
