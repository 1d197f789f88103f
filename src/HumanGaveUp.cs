/*
 * Checks whether the human has given up, optionally only while its status time is still below a
 * limit. The human is read again from the shared variable on every tick, so a changed or non-Human
 * value is handled each time.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Returns Success if human gave up.")]
public class HumanGaveUp : BasicConditionalTask
{
	public override void OnStart()
	{
		if (this.humanObject.Value is Human) {
			this.human = (Human)this.humanObject.Value;
		} else {
			this.human = null;
		}
	}
	
	public override TaskStatus TaskUpdate()
	{
		if (this.humanObject.Value == null || !(this.humanObject.Value is Human)) {
			return TaskStatus.Failure;
		}
		// This re-read replaces the value cached in OnStart, so a change to the shared object
		// between ticks takes effect.
		this.human = (Human)this.humanObject.Value;

		// A limit of 0 turns the status-time check off.
		if (this.statusTimeBelow.Value == 0) {
			return this.human.GaveUp ? TaskStatus.Success : TaskStatus.Failure;
		}

		// With a limit of 5, a status time of 3 succeeds and a status time of 6 fails. The
		// comparison is strict, so exactly 5 fails too.
		return this.human.GaveUp && this.human.statusTime < this.statusTimeBelow.Value ? TaskStatus.Success : TaskStatus.Failure;
	}
	
	public SharedObject humanObject;
	public SharedFloat statusTimeBelow;
	
	private Human human;
}
