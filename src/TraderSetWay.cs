/*
 * Behavior tree action that writes the shared value into the trader's wayBack flag, which
 * TraderOnWayToHall reads to tell the way there from the way back.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Wagon")]
[TaskDescription("Set trader wayBack")]
public class TraderSetWay : BasicActionTask {
	public BehaviorDesigner.Runtime.SharedObject traderObject;
	public BehaviorDesigner.Runtime.SharedBool value;
	
	private TraderWagon wagon;

	public override void OnAwake(){
		wagon = (TraderWagon)traderObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		wagon.wayBack = value.Value;
		return TaskStatus.Success;
	}
}
