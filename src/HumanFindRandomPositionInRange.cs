/*
 * Asks the human for a random position within radius of itself, optionally on the circle edge,
 * using the given tries. Vector3.zero counts as Failure; otherwise the position goes to
 * positionFound.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using GameUtils;

[TaskCategory("HoW")]
[TaskDescription("Find random position in radius.")]
public class HumanFindRandomPositionInRange:BasicActionTask {
	public SharedObject humanObject;
	public SharedInt tries;
	public SharedFloat radius;
	public SharedBool ontoCircle;
	public SharedVector3 positionFound;
	private Human human;
	
	public override void OnStart(){
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate(){
		// An unassigned ontoCircle variable is treated as false rather than dereferenced.
		bool tmpOntoCircle = (ontoCircle != null && ontoCircle.Value == true) ? true : false;
		Vector3 position = human.FindRandomPositionInRadius (tries.Value, radius.Value, tmpOntoCircle);
		if (position == Vector3.zero) {
			return TaskStatus.Failure;
		}
		positionFound.Value = position;
		return TaskStatus.Success;
	}
}
