/*
 * Stores the building the shared human is currently inside into a shared object. The value is
 * copied as it is, even when it is null, and the task always succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get human inside building")]
public class GetInsideBuilding : BasicActionTask {

	public BehaviorDesigner.Runtime.SharedObject humanObject;
	public BehaviorDesigner.Runtime.SharedObject buildingObject;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	override public TaskStatus TaskUpdate()
	{
		buildingObject.Value = human.insideBuilding;

		return TaskStatus.Success;
	}
}
