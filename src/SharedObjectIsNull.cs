/*
 * Conditional task that succeeds when a shared object's value is null and fails when it holds any
 * object.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("Return Success if SharedObject is null.")]
public class SharedObjectIsNull : BasicConditionalTask
{
    public SharedObject variable;
    
	public override TaskStatus TaskUpdate ()
	{
		if(variable.Value != null)
			return TaskStatus.Failure;
		else 
			return TaskStatus.Success;
	}
}
