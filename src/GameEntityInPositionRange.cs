/*
 * Conditional task that succeeds when the entity's position is within range of a target point,
 * with the limit included, and can ignore height.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("Return success if entity is in target range")]
public class GameEntityInPositionRange : BasicConditionalTask
{
    public SharedObject entity;

	public SharedVector3 target;
	public SharedFloat range;
	public SharedBool zeroY;
	public float lastDistance;
	private Transform entityTransform;

	public override void OnStart()
	{
		entityTransform = ((GameEntity)entity.Value).CachedTransform;
	}

	public override TaskStatus TaskUpdate ()
	{
		Vector3 t1 = entityTransform.position;
		Vector3 t2 = target.Value;
		
		// With zeroY set, both points are flattened to y = 0, so only horizontal distance counts.
		// For example, (0,5,0) and (3,0,4) are then 5 apart.
		if(zeroY!=null && zeroY.Value == true)
		{
			t2 = new Vector3(t2.x, 0, t2.z);
			t1 = new Vector3(t1.x, 0, t1.z);
		}

		float dist = Vector3.Distance(t1, t2);
		// This is updated on every tick, whether or not the check passes.
		lastDistance = dist;

		if(dist <= range.Value)
			return  TaskStatus.Success;

		return  TaskStatus.Failure;
	}
}
