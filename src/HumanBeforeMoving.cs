/*
 * Calls the human's OnPreMove with the two inspector flags, which are both true by default, and
 * always succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Do things before moving the human.")]
public class HumanBeforeMoving : BasicActionTask {

    public BehaviorDesigner.Runtime.SharedObject humanObject;
	public bool waitingArea = true;
	public bool occupiePosition = true;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	override public TaskStatus TaskUpdate()
	{
		human.OnPreMove(waitingArea, occupiePosition);

        return TaskStatus.Success;
    }
}
