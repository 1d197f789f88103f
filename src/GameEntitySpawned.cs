/*
 * Conditional task that succeeds while the entity captured at start is active and enabled, as
 * Unity's isActiveAndEnabled reports it, and fails otherwise.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("Returns success if entity is spawned")]
public class GameEntitySpawned : BasicConditionalTask
{
    public SharedObject entityObject;
    private GameEntity entity;

	public override void OnStart()
	{
		entity = (GameEntity)entityObject.Value;
	}
	public override TaskStatus TaskUpdate ()
	{
		if(entity.isActiveAndEnabled == true)
			return TaskStatus.Success;
		else return TaskStatus.Failure;
	}
}
