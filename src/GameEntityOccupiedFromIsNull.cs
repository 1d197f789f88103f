/*
 * Conditional task that succeeds when the entity's occupiedFrom is null or, with negate set, when
 * it is not null.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("Returns success if the entity occupiedFrom is null.")]
public class GameEntityOccupiedFromIsNull : BasicConditionalTask
{
    public SharedObject entityObject;
	public SharedBool negate;
    private GameEntity entity;

	public override void OnStart()
	{
		entity = (GameEntity)entityObject.Value;

	}

	public override TaskStatus TaskUpdate ()
	{

		// Success comes from two cases only, negate true with occupiedFrom set or negate false
		// with it null, and every other combination fails.
		if(negate.Value == true && entity.occupiedFrom != null)
			return TaskStatus.Success; 
		else 
		if(negate.Value == false && entity.occupiedFrom == null)
			return TaskStatus.Success;
		else
			return TaskStatus.Failure; 
	}
}
