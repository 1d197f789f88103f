/*
 * Action that removes an entity from the human's occupied entities and always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("UN Occupie the entity.")]
public class HumanUnOccupieEntity : BasicActionTask
{
	public SharedObject humanObject;
	public SharedObject entityObject;

	private Human human;
	private GameEntity entity;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;

		// The entity is reset on every start so a value from an earlier run is not reused; when no
		// entity is set, null is passed on.
		entity = null;
		if(entityObject != null && entityObject.Value != null)
		{
			entity = (GameEntity)entityObject.Value;
		}
	}

	public override TaskStatus TaskUpdate()
	{
		human.RemoveOccupiedEntity(entity);
		return TaskStatus.Success;
	}
}
