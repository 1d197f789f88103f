/*
 * Conditional that succeeds when the human has no banditLeader set and fails when one is set. A
 * bandit without a leader is therefore treated as the leader.
 */
using BehaviorDesigner.Runtime;

using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

[TaskCategory("HoW")]

[TaskDescription("Bandit is leader?")]

public class BanditIsLeader : BasicConditionalTask
{

	public SharedObject humanObject;

	private Human human;

	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		if (this.human.banditLeader == null)
		{
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
