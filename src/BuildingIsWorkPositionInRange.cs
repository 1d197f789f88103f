/*
 * Condition task that succeeds when the source entity is within range of a building work position.
 * OnStart caches the building and the source's transform, and each tick measures the straight-line
 * world distance to the transform of the 1-based position.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("returns success if workposition is in range.")]
[TaskCategory("HoW")]
public class BuildingIsWorkPositionInRange : BasicConditionalTask{
    public SharedObject source;
    public SharedObject buildingObject;
    public SharedInt position;
    public SharedFloat range;
    Building building;
    Transform sourceTransform;
	public override void OnStart(){
		building = (Building)buildingObject.Value;
        sourceTransform = ((GameEntity)source.Value).CachedTransform;
	}
	public override TaskStatus TaskUpdate(){
        float distance = Vector3.Distance(sourceTransform.position, building.workPositions[position.Value - 1].positionTransform.position);
        // The bound is inclusive, so a distance exactly equal to range succeeds.
        if(distance <= range.Value)
            return TaskStatus.Success;
		return TaskStatus.Failure;
	}
}
