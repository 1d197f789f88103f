/*
 * Behavior-tree condition that succeeds while the shared fish swarm reports itself empty and fails
 * otherwise. It re-checks on every update.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Get one fish from fish swarm")]
public class FishSwarmIsEmpty : BasicConditionalTask {
	public SharedObject fishSwarmObject;

	private FishSwarm swarm;
	public override void OnStart () {
		swarm = (FishSwarm)fishSwarmObject.Value;
	}
	
	public override TaskStatus TaskUpdate () {

		if(swarm.IsEmpty())
		{
			return TaskStatus.Success;
		}

		return TaskStatus.Failure;
	}
}
