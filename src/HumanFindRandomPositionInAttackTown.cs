/*
 * Fails at once when the human has no town to attack; otherwise asks the human for a random
 * position near that town with the given tries and radius. Vector3.zero signals that no position
 * was found.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using GameUtils;

[TaskCategory("HoW")]
[TaskDescription("Find random position in attack towns cruising radius.")]
public class HumanFindRandomPositionInAttackTown:BasicActionTask {
	public SharedObject humanObject;
	public SharedInt tries;
	public SharedFloat radius;
	public SharedVector3 positionFound;
	private Human human;
	
	public override void OnStart(){
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate(){
		if(human.banditAttackTown == null){
			return TaskStatus.Failure;
		}
		Vector3 position = human.FindRandomPositionInAttackTown (tries.Value, radius.Value);
		// Vector3.zero is the failure marker, so a real position at the world origin would also
		// fail.
		if (position == Vector3.zero) {
			return TaskStatus.Failure;
		}
		positionFound.Value = position;
		return TaskStatus.Success;
	}
}
