/*
 * Condition task that succeeds when the source entity stands within range of an occupie position.
 * Distance is measured on the ground plane only. The position and source are read once in OnStart.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("returns success if occupie position is in range.")] 
public class OccupiePositionInRange : BasicConditionalTask {
	
	public SharedObject source;
	public SharedSystemObject position;
	public SharedFloat range;
	private OccupiePosition occupiePosition;
	private Transform sourceTransform;
	
	public override void OnStart () {
		occupiePosition = (OccupiePosition)position.Value;
		sourceTransform = (((GameEntity)source.Value).CachedTransform);
	}
	
	public override TaskStatus TaskUpdate()
	{
		if (occupiePosition == null || occupiePosition.entity == null || occupiePosition.PositionTransform == null) {
			return TaskStatus.Failure;
		}
		Vector3 sPos = sourceTransform.position;
		// Heights are zeroed so only horizontal distance counts. For example, a source at (0,5,0)
		// and a target at (3,0,4) are 5 apart.
		sPos.y = 0f;
		Vector3 ePos = occupiePosition.PositionTransform.position;
		ePos.y = 0f;
		float dist = Vector3.Distance(sPos, ePos);
		
		if (dist <= range.Value) {
			return TaskStatus.Success;
		} else {
			return TaskStatus.Failure;
		}
	}
}
