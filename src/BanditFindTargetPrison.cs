/*
 * Action that reads the human's targetEntity as a Human and stores the building that target is
 * inside into foundPrisonObject.
 */
using BehaviorDesigner.Runtime;

using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

[TaskCategory("HoW")]

[TaskDescription("Find the targetEntity building and return success.")]

public class BanditFindTargetPrison : BasicActionTask
{

	public SharedObject humanObject;

	public SharedObject foundPrisonObject;

	private Human human;

	public override void OnStart()
	{
		// Cleared on start so that a failing run leaves null rather than an earlier result.
		this.foundPrisonObject.Value = null;
		this.human = (Human)this.humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		if (this.human.targetEntity == null)
		{
			return TaskStatus.Failure;
		}
		Human targetHuman = (Human)this.human.targetEntity;
		this.foundPrisonObject.Value = targetHuman.insideBuilding;
		return TaskStatus.Success;
	}
}
