using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Conditional task that succeeds when a shared system object's value is null and fails when it
/// holds any value.
/// </summary>
[TaskCategory("HoW"), TaskDescription ("Return Success if SharedSystemObject is null.")]
public class SharedSystemObjectIsNull : BasicConditionalTask
{
    public SharedSystemObject variable;
    
	public override TaskStatus TaskUpdate ()
	{
		if(variable.Value != null)
			return TaskStatus.Failure;
		else 
			return TaskStatus.Success;
	}
}
