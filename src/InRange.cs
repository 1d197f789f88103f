/*
 * Conditional task that succeeds when the target object is within range of either a destination
 * object or a fixed point, with the limit included.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Return success if target is in destination range")]
public class InRange : BasicConditionalTask
{
    public SharedGameObject target;
    public SharedGameObject destination;
    public SharedVector3 destinationVector;
    public SharedFloat range;

	private Transform targetTransform;
	private Transform destinationTransform;

	public override void OnStart()
	{
		targetTransform = target.Value.transform;
		// A transform is cached only when a destination object is given.
		if(destination!=null && destination.Value!=null)
			destinationTransform = destination.Value.transform;
	}

	public override TaskStatus TaskUpdate ()
	{

		// Whenever destinationTransform is null, the distance is measured to destinationVector
		// instead.
		float dist = Vector3.Distance(targetTransform.position, destinationTransform!=null?destinationTransform.position: destinationVector.Value);

		if(dist <= range.Value)
			return  TaskStatus.Success;
		else
			return  TaskStatus.Failure;
		
	}
}
