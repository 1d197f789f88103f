/*
 * Conditional task that succeeds while the shared entity reports IsDespawned.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("Return success if entity is not in entities collection / despawned")]
public class EntityDespawned : BasicConditionalTask
{
    public SharedObject entityObject;
    private GameEntity entity;

	public override void OnStart()
	{
		// The entity is read once here, so a later change to the shared variable has no effect
		// until the task starts again.
		entity = (GameEntity)entityObject.Value;
	}
	public override TaskStatus TaskUpdate ()
	{
		if(entity.IsDespawned)
			return  TaskStatus.Success;
		else
			return  TaskStatus.Failure;
	}
}
