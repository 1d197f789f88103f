/*
 * Asks the human for a random position around its camp centre within the given radius, using the
 * given tries. Vector3.zero counts as Failure; any other result goes to positionFound.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using GameUtils;

[TaskCategory("HoW")]
[TaskDescription("Find random position in camp cruising radius.")]
public class HumanFindRandomPositionInCamp:BasicActionTask {
	public SharedObject humanObject;
	public SharedInt tries;
	public SharedFloat radius;
	public SharedVector3 positionFound;
	private Human human;
	
	public override void OnStart(){
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate(){
		Vector3 position = human.FindRandomPositionInCampCenter (tries.Value, radius.Value);
		if (position == Vector3.zero) {
			return TaskStatus.Failure;
		}
		positionFound.Value = position;
		return TaskStatus.Success;
	}
}
