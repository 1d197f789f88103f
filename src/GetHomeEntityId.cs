/*
 * Copies the entity id of the shared human's home building into a shared int. OnStart caches the
 * human, and TaskUpdate reads its home building and always succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get entityId of the home building.")]
public class GetHomeEntityId : BasicActionTask {

	public BehaviorDesigner.Runtime.SharedObject humanObject;
	public BehaviorDesigner.Runtime.SharedInt entityId;
	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	override public TaskStatus TaskUpdate()
	{
		entityId.Value = human.homeBuilding.EntityId;
        return TaskStatus.Success;
	}
}
