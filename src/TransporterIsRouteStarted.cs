/*
 * Behavior tree condition that succeeds while the transporter's routeStarted flag is true; the
 * wagon is read from the shared variable once, on awake.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Wagon")]
[TaskDescription("Is transporter route started?")]
public class TransporterIsRouteStarted : BasicConditionalTask {
	public BehaviorDesigner.Runtime.SharedObject transporterObject;

	private TransportWagon wagon;
	
	public override void OnAwake(){
		wagon = (TransportWagon)transporterObject.Value;
	}
	
	public override TaskStatus TaskUpdate() {
		return wagon.routeStarted ? TaskStatus.Success : TaskStatus.Failure;
	}
}
