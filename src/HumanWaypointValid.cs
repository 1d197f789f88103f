/*
 * Condition that passes position to the human's WaypointValid check and maps its answer to Success
 * or Failure.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if waypoint is valid.")]
public class HumanWaypointValid : BasicConditionalTask
{
	public SharedObject humanObject;
	public SharedVector3 position;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// Position is read on each update, so a value that another task changes is picked up.
		if(human.WaypointValid(position.Value))
		{
			return TaskStatus.Success;
		}

		return TaskStatus.Failure;
	}
}
