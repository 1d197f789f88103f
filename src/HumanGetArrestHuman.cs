/*
 * Copies the human's arrestHuman reference into a shared variable and succeeds only if it is set.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Get humans arrestHuman")]
public class HumanGetArrestHuman : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// The output is written before the null check, so a failure also clears any earlier value
		// it held.
		this.arrestHuman.Value = this.human.arrestHuman;

		if (this.arrestHuman.Value == null) return TaskStatus.Failure;

		return TaskStatus.Success;
	}
	
	public SharedObject humanObject;
	public SharedObject arrestHuman;
	
	private Human human;
}
