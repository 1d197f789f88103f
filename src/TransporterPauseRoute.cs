/*
 * Behavior tree action that calls PauseRoute on the transporter, which is read from the shared
 * variable on awake, and succeeds on the same update.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Wagon")]
[TaskDescription("Pause transporter")]
public class TransporterPauseRoute : BasicActionTask {
	public BehaviorDesigner.Runtime.SharedObject transporterObject;
	
	private TransportWagon wagon;

	public override void OnAwake(){
		wagon = (TransportWagon)transporterObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		wagon.PauseRoute();
		return TaskStatus.Success;
	}
}
