/*
 * Behavior tree action that cancels the event held by a linked CreatureReceivedEvent task, then
 * succeeds at once.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Reset event")]
public class CreatureResetEvent : BasicActionTask {
    
    public CreatureReceivedEvent eventTask;

    public override TaskStatus TaskUpdate() {
        eventTask.CancelEvent();
        return TaskStatus.Success;
    }
}
