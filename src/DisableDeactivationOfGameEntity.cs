/*
 * Action task that sets the disableDeactivation flag on the shared entity's cell object and
 * succeeds, or fails when the shared value is null.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("Disable deactivation of the cell object of the entity")]
public class DisableDeactivationOfGameEntity : BasicActionTask
{
    public SharedObject entityObject;

	public override TaskStatus TaskUpdate ()
	{
		// This is a hard cast, so a value that is not a GameEntity throws instead of failing.
		GameEntity go = (GameEntity)entityObject.Value;
		if(go!=null)
		{
			go.cellObject2.disableDeactivation = true;
			return TaskStatus.Success;
		} else
			return TaskStatus.Failure;
	}
}
