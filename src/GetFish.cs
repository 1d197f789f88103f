/*
 * Behavior-tree action that takes one fish from the shared swarm each time it runs. It reports
 * success whatever state the swarm is in.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Get one fish from fish swarm")]
public class GetFish : BasicActionTask {
	public SharedObject fishSwarmObject;

	private FishSwarm swarm;
	public override void OnStart () {
		swarm = (FishSwarm)fishSwarmObject.Value;
	}
	
	public override TaskStatus TaskUpdate () {
		swarm.GetFish();

		return TaskStatus.Success;
	}
}
