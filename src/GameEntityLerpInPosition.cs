using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("Entity lerp in position")]
public class GameEntityLerpInPosition : BasicActionTask
{
    public SharedObject entityObject;
    public SharedVector3 position;
	public SharedFloat speed;
    private GameEntity entity;

	public override void OnStart()
	{
		entity = (GameEntity)entityObject.Value;
	}
	public override TaskStatus TaskUpdate ()
	{
		// Time.deltaTime is the last frame's duration, so each step covers a fraction of the
		// remaining distance scaled by speed, easing the entity towards the target.
		entity.CachedTransform.position = Vector3.Lerp(entity.CachedTransform.position, position.Value, Time.deltaTime* speed.Value);
		
		// Easing stalls short of the target in float (about 1e-3 at map coordinates), so within
		// 0.01 units the entity snaps onto it.
		if((entity.CachedTransform.position - position.Value).sqrMagnitude > 0.0001f)
			return TaskStatus.Running;
		
		entity.CachedTransform.position = position.Value;
			return TaskStatus.Success;

	}
}
