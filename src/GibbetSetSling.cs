/*
 * Sets the gibbet's sling on the human when set is true and removes the sling when it is false.
 * Gibbet and human are read from shared variables at start; set is re-read on each update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set the sling and return success.")]
public class GibbetSetSling : BasicActionTask
{
	public SharedObject gibbetObject;
	public SharedObject humanObject;
	public SharedBool set;

	Human human;
	Gibbet gibbet;

	public override void OnStart()
	{
		gibbet = (Gibbet)gibbetObject.Value;
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		if (set.Value)
		{
			gibbet.SetSling(human);
		}
		else
		{
			gibbet.UnsetSling();
		}

		return TaskStatus.Success;
	}
}
