/*
 * Conditional task that caches the source entity's transform and the dead human's spine item bone
 * in OnStart. Each tick it reports Success when the 3D distance between them is within range, and
 * Failure otherwise.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Return success if entity is in destination range")]
public class DeadHumanInRange : BasicConditionalTask                    
{
	public SharedObject source;
	public SharedObject deadHuman;
	public SharedFloat range;
	
	private Transform sourceTransform;
	private Transform destinationTransform;

	public override void OnStart(){
		sourceTransform = ((GameEntity)source.Value).CachedTransform;
		// Distance is measured to this bone, not to the root of the dead human.
		destinationTransform = ((Human)deadHuman.Value).spineItemBone;
	}
	
	public override TaskStatus TaskUpdate()
	{
		var distance = Vector3.Distance(sourceTransform.position, destinationTransform.position);

        // The limit is inclusive, so a distance exactly equal to range counts as in range.
        if (distance <= range.Value)
        {
            return TaskStatus.Success;
        }else{
            return TaskStatus.Failure;
        }
	}
}
