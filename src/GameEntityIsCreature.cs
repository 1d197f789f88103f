/*
 * Conditional task that succeeds when the entity captured at start is a Creature, including any
 * subclass. A null entity fails, since the is test is false for null.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("Returns success if entity is creature")]
public class GameEntityIsCreature : BasicConditionalTask
{
	public SharedObject entityObject;
	private GameEntity entity;

	public override void OnStart()
	{
		entity = (GameEntity)entityObject.Value;
	}
	public override TaskStatus TaskUpdate ()
	{
		if(entity is Creature)
			return TaskStatus.Success;
		else 
			return TaskStatus.Failure;
	}
}
