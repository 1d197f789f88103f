/*
 * Stores a random position within radius of centerPosition in positionFound. This variant has no
 * tries and no zero check, so it always reports Success.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using GameUtils;

[TaskCategory("HoW")]
[TaskDescription("Find random position in radius.")]
public class HumanFindRandomPositionInPRange:BasicActionTask {
	public SharedObject humanObject;
	public SharedVector3 centerPosition;
	public SharedFloat radius;
	public SharedVector3 positionFound;
	private Human human;
	
	public override void OnStart(){
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate(){
		positionFound.Value = human.FindRandomPositionInRadius (centerPosition.Value, radius.Value);
		return TaskStatus.Success;
	}
}
