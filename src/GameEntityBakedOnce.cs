/*
 * Conditional task that succeeds when the entity captured at start has a cell object whose
 * bakedOnce flag is set. A missing cell object gives Failure rather than an error.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("Return success if entity is baked once")]
public class GameEntityBakedOnce : BasicConditionalTask
{
    public SharedObject entityObject;
    private GameEntity entity;

	public override void OnStart()
	{
		entity = (GameEntity)entityObject.Value;
	}
	public override TaskStatus TaskUpdate ()
	{
		if(entity.cellObject2!=null && entity.cellObject2.bakedOnce == true)
			return  TaskStatus.Success;
		else
			return  TaskStatus.Failure;
	}
}
