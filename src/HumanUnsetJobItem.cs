/*
 * Action that unsets a job item on the human, choosing either an explicit item or the
 * parameterless overload, and always succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Unset job item")]
public class HumanUnsetJobItem : BasicActionTask
{
	public SharedObject humanObject;
	public JobItem jobItem;
	public SharedInt dynJobItem;
	public SharedBool explicitItem;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// When explicitItem is set, a nonzero dynJobItem overrides the inspector's jobItem; for
		// example, 3 is cast to JobItem, and zero or a missing dynJobItem falls back to jobItem.
		if(explicitItem.Value)
		{
			if(dynJobItem != null && dynJobItem.Value != 0)
			{
				human.UnsetJobItem((JobItem)dynJobItem.Value);
			}
			else
			{
				human.UnsetJobItem(jobItem);
			}
		}
		else
		{
			// Without explicitItem, neither jobItem nor dynJobItem is read.
			human.UnsetJobItem();
		}

		return TaskStatus.Success;
	}
}
