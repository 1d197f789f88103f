/*
 * Copies the human's gibbet target, both the human and the building, into two shared variables. It
 * fails unless both are set.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Set get crim vars of human")]
public class HumanGetGoToGibbet : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// Both references must be present. On failure, neither output is written, so they keep
		// their earlier values.
		if (this.human.toGibbetHuman == null || this.human.toGibbetBuilding == null) return TaskStatus.Failure;

		this.eventHumanObject.Value = this.human.toGibbetHuman;
		this.eventBuildingObject.Value = this.human.toGibbetBuilding;

		return TaskStatus.Success;
	}

	public SharedObject humanObject;
	public SharedObject eventHumanObject;
	public SharedObject eventBuildingObject;

	private Human human;
}
