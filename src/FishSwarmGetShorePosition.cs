/*
 * Behavior-tree action that copies the shared fish swarm's shore position into a shared vector and
 * succeeds when one is found.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get shore position of fish swarm")]
public class FishSwarmGetShorePosition : BasicActionTask {
	public SharedObject fishSwarmObject;
	public SharedVector3 position;

	private FishSwarm swarm;
	public override void OnStart () {
		swarm = (FishSwarm)fishSwarmObject.Value;
	}
	
	public override TaskStatus TaskUpdate () {
		position.Value = swarm.ShorePosition;

		// The zero vector is read as "no shore position", so a shore lying exactly at the world
		// origin would also fail.
		if(position.Value == Vector3.zero)
		{
			return TaskStatus.Failure;
		}

		return TaskStatus.Success;
	}
}
