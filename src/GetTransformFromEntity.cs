using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

/// <summary>
/// Exposes the entity's CachedTransform as a shared transform.
/// </summary>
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
		// Unlike the position and rotation tasks, there is no null check here, so a missing entity
		// throws.
		transform.Value = entity.CachedTransform;

		return TaskStatus.Success;
	}
}
