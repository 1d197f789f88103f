/*
 * Copies the human's home building into buildingObject, and fails if the human has none.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Get home building.")]
public class HumanGetHomeBuilding : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// On failure, the output is not touched and keeps whatever it held before.
		if (this.human.homeBuilding == null) return TaskStatus.Failure;

		this.buildingObject.Value = this.human.homeBuilding;

		return TaskStatus.Success;
	}

	public SharedObject humanObject;
	public SharedObject buildingObject;

	private Human human;
}
