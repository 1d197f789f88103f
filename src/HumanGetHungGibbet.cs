/*
 * Looks up the gibbet building the human was hung by, using its stored entity id, and writes it
 * into resultGibbetObject. It fails if no id is stored or no building matches that id.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Get gibbet human was hung by.")]
public class HumanGetHungGibbet : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// An id of 0 means no gibbet is recorded, so no lookup is made.
		if (this.human.gibbetEntityId == 0) return TaskStatus.Failure;

		Building b = GameBuildings.ById(this.human.gibbetEntityId);
		if (b == null) return TaskStatus.Failure;
		
		// The building found is cast to Gibbet before it is stored.
		this.resultGibbetObject.Value = (Gibbet)b;

		return TaskStatus.Success;
	}
	
	public SharedObject humanObject;
	public SharedObject resultGibbetObject;
	
	private Human human;
	private Gibbet gibbet;
}
