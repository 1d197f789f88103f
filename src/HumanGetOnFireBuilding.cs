/*
 * Exposes the building the human reports as on fire, and succeeds only if there is one.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Get onFireBuilding of human")]
public class HumanGetOnFireBuilding : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
		// The output is reset on each start, so an earlier building is not carried over.
		this.buildingObject.Value = null;
	}
	
	public override TaskStatus TaskUpdate()
	{
		// An unbound output is skipped, but success still depends on the human's own
		// onFireBuilding field.
		if (!this.buildingObject.IsNone) {
			this.buildingObject.Value = this.human.onFireBuilding;
		}
		
		if (this.human.onFireBuilding == null) return TaskStatus.Failure;

		return TaskStatus.Success;
	}

	public SharedObject humanObject;
	public SharedObject buildingObject;
	
	private Human human;
}
