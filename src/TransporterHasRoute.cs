/*
 * Behavior tree condition that succeeds when the transporter has a Route and fails when Route is
 * null, checked again on every update.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Wagon")]
[TaskDescription("transporter has route?")]
public class TransporterHasRoute : BasicConditionalTask {
	public BehaviorDesigner.Runtime.SharedObject transporterObject;
	
	private TransportWagon wagon;
	
	public override void OnAwake(){
		wagon = (TransportWagon)transporterObject.Value;
	}
	
	public override TaskStatus TaskUpdate() {
		return wagon.Route != null ? TaskStatus.Success : TaskStatus.Failure;
	}
}
