/*
 * Copies three shared execution flags onto the gibbet read at start, and assigns or clears its
 * hung human. It returns Success on every update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set gibbet execution bools and return success.")]
public class GibbetSetExecution : BasicActionTask 
{
	public SharedObject gibbetObject;
	public SharedBool executionPlaned;
	public SharedBool executionInProgress;
	public SharedBool executionDone;
	public SharedObject hungHuman;

	Gibbet gibbet;

	public override void OnStart()
	{
		gibbet = (Gibbet)gibbetObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		gibbet.executionPlanned = executionPlaned.Value;
		gibbet.executionInProgress = executionInProgress.Value;
		gibbet.executionDone = executionDone.Value;

		// An assigned hungHuman variable always replaces the gibbet's human. When the variable is
		// unassigned, the human is cleared only if no execution is planned, so a planned execution
		// keeps its current human.
		if(!hungHuman.IsNone)
		{
			gibbet.HungHuman = (Human)hungHuman.Value;
		}
		else
		{
			if(!executionPlaned.Value && hungHuman.IsNone)
			{
				gibbet.HungHuman = null;
			}
		}

		return TaskStatus.Success;
	}
}
