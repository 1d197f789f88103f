/*
 * Copies the world position of the shared entity's cached transform into a shared Vector3, and
 * fails when no entity was set.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get the position of the dead body.")]
public class GetPositionFromDeadHuman : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject entityObject;
    public BehaviorDesigner.Runtime.SharedVector3 position;

    private GameEntity entity;

	/// <summary>
	/// The entity is read only once, here, so a change to entityObject while the task runs is not
	/// seen until the task starts again.
	/// </summary>
	public override void OnStart()
	{
        entity = (GameEntity)entityObject.Value;
	}

	override public TaskStatus TaskUpdate()
	{
        if(entity == null) {
            return TaskStatus.Failure;
        }

        position.Value = entity.CachedTransform.position;

        return TaskStatus.Success;
    }
}
