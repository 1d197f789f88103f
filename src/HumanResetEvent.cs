/*
 * Cancels the event held by the referenced HumanReceivedEvent task and succeeds; eventTask must be
 * assigned.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Reset event")]
public class HumanResetEvent : BasicActionTask
{
    public HumanReceivedEvent eventTask;
	
	public override TaskStatus TaskUpdate()
	{
        eventTask.CancelEvent();
        return TaskStatus.Success;
	}
}
