/*
 * Conditional task that succeeds when the entity's y position is strictly below belowHeight.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("Returns Success if the entity y height is below.")]
public class GameEntityIsYHeight : BasicConditionalTask
{
    public SharedObject entityObject;
    public SharedFloat belowHeight;
    private GameEntity entity;

	public override void OnStart()
	{
		entity = (GameEntity)entityObject.Value;
	}
	public override TaskStatus TaskUpdate ()
	{
		// A belowHeight of exactly 0 always gives Failure, even for an entity at y = -3.
		if( belowHeight.Value!= 0 && entity.CachedTransform.position.y < belowHeight.Value)
			return  TaskStatus.Success;

		return  TaskStatus.Failure;
	}
}
