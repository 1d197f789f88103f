/*
 * Action that copies the inspector-set isInWaitingArea flag onto the human and always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set the humans IsInWaitingArea and return success.")]
public class HumenSetIsInWaitingArea : BasicActionTask
{
	public SharedObject humanObject;
	public bool isInWaitingArea;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// The flag is assigned on each update, so repeated runs just write the same value again.
		human.isInWaitingArea = isInWaitingArea;
		return TaskStatus.Success;
	}
}
