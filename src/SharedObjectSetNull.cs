using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Conditional task that sets a shared object's value to null and then returns Success.
/// </summary>
[TaskCategory("HoW"), TaskDescription ("SetNull the object and return success.")]
public class SharedObjectSetNull : BasicConditionalTask
{
    public SharedObject variable;
    
	public override TaskStatus TaskUpdate ()
	{
		variable.Value = null;
		return  TaskStatus.Success;
	}
}
