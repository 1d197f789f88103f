/*
 * Asks the human for a random position within its job radius using the given number of tries. A
 * Vector3.zero result counts as Failure; any other result is stored in positionFound.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using GameUtils;

[TaskCategory("HoW")]
[TaskDescription("Find random position in cruising radius.")]
public class HumanFindRandomPositionInCR:BasicActionTask {
	public SharedObject humanObject;
	public SharedInt tries;
	public SharedVector3 positionFound;
	private Human human;
	
	public override void OnStart(){
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate(){
		Vector3 position = human.FindRandomPositionInJobRadius (tries.Value);
		if (position == Vector3.zero) {
			return TaskStatus.Failure;
		}
		positionFound.Value = position;
		return TaskStatus.Success;
	}
}
