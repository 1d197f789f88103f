/*
 * Conditional task that checks the shared entity's entityType against a chosen type, succeeding on
 * a match or, with isNot set, on a mismatch.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("Return success if entity is entity type")]
public class GameEntityIsEntityType : BasicConditionalTask
{
	public SharedObject entityObject;
	public EntityType type;
	public SharedBool isNot;
	private GameEntity entity;

	public override void OnStart()
	{
		entity = (GameEntity)entityObject.Value;
	}
	public override TaskStatus TaskUpdate ()
	{
		// A null entity fails in both modes, so isNot never turns a missing entity into Success.
		if(entity == null)
			return TaskStatus.Failure;

		if(isNot.Value)
		{
			if(entity.entityType == type)
				return TaskStatus.Failure;
			else 
				return TaskStatus.Success;
		}else 
		{
			if(entity.entityType != type )
				return TaskStatus.Failure;
			else 
				return TaskStatus.Success;
		}
	}
}
