/*
 * Finds a reachable point fleeDistance away from a threatening entity, making one attempt per
 * update. Each attempt adds a random sideways offset that widens as the tries go on. The task
 * fails once maxTries attempts have been used.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find a flee position.")]
public class HumanFindFleePosition : BasicActionTask
{
	public SharedObject humanObject;

	public SharedObject fromEntityObject;

	public SharedFloat fleeDistance;

	public SharedInt maxTries;

	public SharedVector3 targetPosition;

	private Human human;

	private GameEntity entity;

	private int tryCount;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
		entity = (GameEntity)fromEntityObject.Value;
		tryCount = 0;
	}

	public override TaskStatus TaskUpdate()
	{
		// Each pass returns, so this loop behaves as a single check; with maxTries 0 the task
		// fails at once.
		while (tryCount < maxTries.Value)
		{
			Vector3 normalized = (human.RawCachedTransform.position - entity.RawCachedTransform.position).normalized;
			// When both stand on the same spot there is no away direction, so a random one with
			// non-negative x and z is used instead.
			if (normalized == Vector3.zero)
			{
				normalized = new Vector3(Random.value, 0f, Random.value);
			}
			Vector3 point = human.RawCachedTransform.position + normalized * fleeDistance.Value;
			// The offset radius equals tryCount, so try 0 adds nothing and try 3 shifts the point
			// by up to 3 units.
			Vector2 offset = Random.insideUnitCircle * tryCount;
			point += new Vector3(offset.x, 0f, offset.y);
			if (human.WaypointValid(point, false))
			{
				targetPosition.Value = point;
				return TaskStatus.Success;
			}
			tryCount++;
			return TaskStatus.Running;
		}
		return TaskStatus.Failure;
	}
}
