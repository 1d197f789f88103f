/*
 * Copies the human's chat partner into a shared variable and succeeds only if the human has one.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Get human chat partner")]
public class HumanGetChatPartner : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// Writing before the check means a failed tick leaves the output null, not a stale
		// partner.
		this.chatPartner.Value = this.human.chatPartner;

		if (this.chatPartner.Value == null) return TaskStatus.Failure;

		return TaskStatus.Success;
	}
	
	public SharedObject humanObject;
	public SharedObject chatPartner;
	
	private Human human;
}
