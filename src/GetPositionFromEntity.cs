/*
 * Computes a point in front of the shared entity and writes it to a shared Vector3. It fails when
 * there is no entity.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get the position of the entity.")]
public class GetPositionFromEntity : BasicActionTask {

	public BehaviorDesigner.Runtime.SharedObject entityObject;
	public BehaviorDesigner.Runtime.SharedBool rawPosition;
	public BehaviorDesigner.Runtime.SharedVector3 position;
	public BehaviorDesigner.Runtime.SharedFloat forwardOffset;

	private GameEntity entity;

	public override void OnStart()
	{
		entity = (GameEntity)entityObject.Value;
	}

	override public TaskStatus TaskUpdate()
	{
		if(entity == null) {
			return TaskStatus.Failure;
		}

		// rawPosition picks RawCachedTransform over CachedTransform. The result is position plus
		// forward times forwardOffset: position (0,0,0), forward (0,0,1) and offset 2 give
		// (0,0,2), while offset 0 gives the plain position.
		position.Value = !rawPosition.Value ? entity.CachedTransform.position + entity.CachedTransform.forward * forwardOffset.Value : entity.RawCachedTransform.position + entity.RawCachedTransform.forward * forwardOffset.Value;

		return TaskStatus.Success;
	}
}
