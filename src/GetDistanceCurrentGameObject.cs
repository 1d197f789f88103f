/*
 * Conditional task that succeeds when the distance from a shared game object to a point is
 * strictly greater than a threshold.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription ("Returns true if distance from the current gameobject to a vector3 is greater then.")]
public class GetDistanceCurrentGameObject : BasicConditionalTask
{
    public SharedGameObject gameObject;
	public SharedVector3 toPosition;
	public SharedFloat distanceGreaterThen;

	private Transform currentTransform;

	public override void OnStart()
	{
		// The transform is cached once, so a later change to the shared object is not seen until
		// restart.
		currentTransform = gameObject.Value.transform;
	}
	public override TaskStatus TaskUpdate ()
	{
		float dist = Vector3.Distance(currentTransform.position, toPosition.Value);
		// With a threshold of 10, a distance of exactly 10 fails and 10.1 succeeds.
		if(dist > distanceGreaterThen.Value)
			return TaskStatus.Success;
		else
			return TaskStatus.Failure;


	}
}
