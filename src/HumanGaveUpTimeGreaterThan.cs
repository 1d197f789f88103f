/*
 * Succeeds while the human's gave-up time is strictly greater than the given value.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Returns Success if humans gave up time greater than value.")]
public class HumanGaveUpTimeGreaterThan : BasicConditionalTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// With a value of 10, a gave-up time of 10 fails and one of 10.5 succeeds.
		return this.human.GaveUpTime > this.value.Value ? TaskStatus.Success : TaskStatus.Failure;
	}
	
	public SharedObject humanObject;
	public SharedFloat value;
	
	private Human human;
}
