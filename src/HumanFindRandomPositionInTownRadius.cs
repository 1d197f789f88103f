/*
 * Fails when the human has no hall; otherwise asks for a random position within radius of its
 * town, optionally on the circle edge, using the given tries. Vector3.zero counts as Failure.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using GameUtils;

[TaskCategory("HoW")]
[TaskDescription("Find random position in towns radius.")]
public class HumanFindRandomPositionInTownRadius:BasicActionTask {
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
		// The hall is checked first so the search runs only for humans that belong to a town.
		if(human.HumanHall == null){
			return TaskStatus.Failure;
		}
		// An unassigned ontoCircle variable counts as false.
		bool tmpOntoCircle = (ontoCircle != null && ontoCircle.Value == true) ? true : false;
		Vector3 position = human.FindRandomPositionInTownRadius (tries.Value, radius.Value, tmpOntoCircle);
		if (position == Vector3.zero) {
			return TaskStatus.Failure;
		}
		positionFound.Value = position;
		return TaskStatus.Success;
	}
}
