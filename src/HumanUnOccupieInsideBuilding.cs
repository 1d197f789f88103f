/*
 * Action that releases the inside position the human holds in a building, then reports success
 * without checking the outcome.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("UnOccupie the inside position of the building.")]
public class HumanUnOccupieInsideBuilding : BasicActionTask
{
	public SharedObject humanObject;

	private Human human;

	public override void OnStart()
	{
		// The human is read once per task start, so a change to humanObject takes effect only on
		// the next start.
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		human.UnOccupieInsideBuilding();
		return TaskStatus.Success;
	}
}
