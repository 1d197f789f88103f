/*
 * Behavior tree action that stores the current route post's dock position in a shared Vector3; it
 * fails and leaves the shared value unchanged when no post is current.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Wagon")]
[TaskDescription("transporter get position")]
public class TransporterGetPostPosition : BasicActionTask {
	public BehaviorDesigner.Runtime.SharedObject transporterObject;
	public SharedVector3 dockPosition;
	
	private TransportWagon wagon;
	
	public override void OnAwake(){
		wagon = (TransportWagon)transporterObject.Value;
	}

	public override TaskStatus TaskUpdate() {
        if (wagon.currentRoutePost == null)
            return TaskStatus.Failure;
        dockPosition.Value = wagon.currentRoutePost.DockPosition;
		return TaskStatus.Success;
	}
}
