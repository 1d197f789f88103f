/*
 * Copies the world rotation of the shared entity's cached transform into a shared quaternion, and
 * fails when no entity was set.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get the rotation of the entity.")]
public class GetRotationFromEntity : BasicActionTask {

	public BehaviorDesigner.Runtime.SharedObject entityObject;
	public BehaviorDesigner.Runtime.SharedQuaternion rotation;

	private GameEntity entity;

	public override void OnStart()
	{
		// The entity is cached at start, so the null check in TaskUpdate sees the value from that
		// moment.
		entity = (GameEntity)entityObject.Value;
	}

	override public TaskStatus TaskUpdate()
	{
		if(entity == null) {
			return TaskStatus.Failure;
		}

		rotation.Value = entity.CachedTransform.rotation;

		return TaskStatus.Success;
	}
}
