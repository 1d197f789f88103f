/*
 * Behavior tree action that calls the wagon's StopWagonAnimation and succeeds; the shared variable
 * must already hold the wagon when this task awakes.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Wagon")]
[TaskDescription("Stop wagon anims")]
public class StopWagonAnimation : BasicActionTask {
	public BehaviorDesigner.Runtime.SharedObject wagonObject;
	
	private Wagon wagon;

	public override void OnAwake(){
		wagon = (Wagon)wagonObject.Value;
	}
	
	public override TaskStatus TaskUpdate() {
		wagon.StopWagonAnimation();
		return TaskStatus.Success;
	}
}
