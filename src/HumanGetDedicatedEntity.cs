/*
 * Copies the human's dedicated entity id into a shared int. It always succeeds, and the id is
 * passed on as is, even when it is 0.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Get humans dedicated entity")]
public class HumanGetDedicatedEntity : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// No check is made here, so whatever id the human holds, including an unset one, is passed
		// on.
		this.dedicatedEntity.Value = this.human.dedicatedEntityId;

		return TaskStatus.Success;
	}
	
	public SharedObject humanObject;
	public SharedInt dedicatedEntity;
	
	private Human human;
}
