/*
 * Conditional task that compares the distance between two shared entities with range plus
 * rangeOffset. It succeeds within that limit or, with outOfRange set, beyond it. Transforms are
 * cached in OnStart, and a null entity on either side makes every tick fail.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("Return success if entity is in destination range")]
public class GameEntityInRange : BasicConditionalTask
{
    public SharedObject target;
	public SharedObject destination;

	public SharedFloat range;
	[BehaviorDesigner.Runtime.Tasks.TooltipAttribute("add this to the range")]
	public SharedFloat rangeOffset;

	public SharedBool outOfRange;
	public float lastRange;
	private Transform targetTransform;
	private Transform destinationTransform;
	public override void OnStart()
	{
		if(target.Value!=null)
			targetTransform = ((GameEntity)target.Value).CachedTransform;
		else 
			targetTransform = null;

		if(destination.Value!=null)
			destinationTransform = ((GameEntity)destination.Value).CachedTransform;
		else 
			destinationTransform = null;
	}

	public override TaskStatus TaskUpdate ()
	{
		if(targetTransform == null || destinationTransform == null)
			return TaskStatus.Failure;

		float dist = Vector3.Distance(targetTransform.position, destinationTransform.position);

		if(outOfRange!=null && outOfRange.Value == true)
			{
				// Out-of-range mode is strict. With range 5 and offset 1, a distance of exactly 6
				// fails here but succeeds in normal mode.
				if(dist > range.Value + rangeOffset.Value)
					return  TaskStatus.Success;
				else 
					return TaskStatus.Failure;
			}

		// lastRange is written only in normal mode, because the out-of-range branch returns before
		// it.
		lastRange = dist;

		if(dist <= range.Value + rangeOffset.Value)
			return  TaskStatus.Success;
		else
			return  TaskStatus.Failure;
	}
}
