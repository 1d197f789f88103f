/*
 * Behavior tree action that advances the transporter to its next route post; when no post is
 * current it fails without calling SetNextPost.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Wagon")]
[TaskDescription("transporter set next post")]
public class TransporterSetNextPost : BasicActionTask {
	public BehaviorDesigner.Runtime.SharedObject transporterObject;

	private TransportWagon wagon;
	
	public override void OnAwake(){
		wagon = (TransportWagon)transporterObject.Value;
	}

	public override TaskStatus TaskUpdate() {
        if (wagon.currentRoutePost == null)
            return TaskStatus.Failure;
		wagon.SetNextPost();
		return TaskStatus.Success;
	}
}
