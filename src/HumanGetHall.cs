/*
 * Gets the hall of the human's home town and stores it in buildingObject. It fails if the human
 * has no town or the town has no hall.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Get hall building from human.")]
public class HumanGetHall : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// A home town id of zero or less means no town, so no lookup is made.
		if (this.human.homeTownEntityId <= 0) return TaskStatus.Failure;

		this.buildingObject.Value = this.human.HumanHall;

		// The output has already been written, so a missing hall leaves it null.
		if (this.buildingObject.Value == null) return TaskStatus.Failure;

		return TaskStatus.Success;
	}
	
	public SharedObject humanObject;
	public SharedObject buildingObject;
	
	private Human human;
}
