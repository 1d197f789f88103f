/*
 * Action task that copies the shared entity's EntityId into a shared int and succeeds, or fails
 * without writing when no entity was captured in OnStart.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("Return id of entity")]
public class GameEntityGetId : BasicActionTask
{
    public SharedObject entityObject;
    public SharedInt entityId;

    private GameEntity entity;

	public override void OnStart()
	{
		entity = null;
		entity = (GameEntity)entityObject.Value;
	}
	public override TaskStatus TaskUpdate ()
	{
		if(entity == null)
			return TaskStatus.Failure;

		entityId.Value = entity.EntityId;

		return TaskStatus.Success;
	}
}
