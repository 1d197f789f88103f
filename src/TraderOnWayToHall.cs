/*
 * Behavior tree condition that succeeds while the trader's wayBack flag is false and fails once it
 * is set, e.g. by TraderSetWay.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Wagon")]
[TaskDescription("Is trader on way to hall?")]
public class TraderOnWayToHall : BasicConditionalTask {
	public BehaviorDesigner.Runtime.SharedObject traderObject;

	private TraderWagon wagon;
	
	public override void OnAwake(){
		wagon = (TraderWagon)traderObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		return wagon.wayBack ? TaskStatus.Failure : TaskStatus.Success;
	}
}
