/*
 * Action task that sets the variable wrapped inside a named shared variable to null, reaching it
 * through the named variable's value, and returns Success.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("SetNull the variable and return success.")]
public class SharedVariableSetNull : BasicActionTask
{
    public SharedNamedVariable variable;
    
	public override TaskStatus TaskUpdate ()
	{
		variable.Value.value.SetValue(null);
		return  TaskStatus.Success;
	}
}
