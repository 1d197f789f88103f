/*
 * Action task that returns the status chosen in its status field on every tick and does nothing
 * else.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("Return the status.")]
public class ReturnTaskStatus : BasicActionTask {
	public TaskStatus status;

	public override TaskStatus TaskUpdate() {
		return status;
	}
}
