/*
 * Action that releases the human's occupie position and succeeds in the same update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Unset the OccupiePosition and return success.")]
public class HumanUnsetOccupiePosition : BasicActionTask
{
	public SharedObject humanObject;

	private Human human;

	public override void OnStart()
	{
		// Cached once per start; TaskUpdate relies on this reference.
		human = (Human)humanObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		human.UnOccupieOccupiePosition();
		return TaskStatus.Success;
	}
}
