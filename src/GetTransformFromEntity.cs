/*
 * Hands the shared entity's cached Transform itself to a shared variable. Because Transform is a
 * reference, later readers see its live position and rotation, not a copy taken now.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get the transform of the entity.")]
public class GetTransformFromEntity : BasicActionTask {

	public BehaviorDesigner.Runtime.SharedObject entityObject;
	public BehaviorDesigner.Runtime.SharedTransform transform;

	private GameEntity entity;

	public override void OnStart()
	{
		entity = (GameEntity)entityObject.Value;
	}

	override public TaskStatus TaskUpdate()
	{
		// Like the position and rotation tasks, a missing entity
		// returns Failure.
		if (entity == null)
			return TaskStatus.Failure;
		transform.Value = entity.CachedTransform;

		return TaskStatus.Success;
	}
}
