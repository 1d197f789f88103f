/*
 * Sets the human's targetEntity from the shared variable, or clears it when that variable is None,
 * then succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Set human isWorking")]
public class HumanSetTargetEntity : BasicActionTask
{
	public SharedObject humanObject;
	public SharedObject targetEntityObject;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		if (targetEntityObject.IsNone)
		{
			// Before clearing, a current target that is a GameTree and has a non-null cellObject2
			// is deactivated; the null test runs first, so an empty target is skipped.
			if (human.targetEntity != null && human.targetEntity.cellObject2 != null && human.targetEntity is GameTree)
			{
				human.targetEntity.DeactivateEntity();
			}

			human.targetEntity = null;
		}
		else
		{
			human.targetEntity = (GameEntity)targetEntityObject.Value;
		}

		return TaskStatus.Success;
	}
}
