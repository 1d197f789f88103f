/*
 * Behavior tree action that copies the start vector into the result with y replaced, so (1, 2, 3)
 * with y 5 gives (1, 5, 3).
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Set y in a vector3 and return it")]
public class Vector3SetY : BasicActionTask {

	public SharedVector3 startVector;
	public SharedFloat setY;
	public SharedVector3 resultVector;

	public override TaskStatus TaskUpdate () {
		resultVector.Value = new Vector3(startVector.Value.x, setY.Value, startVector.Value.z);
		return TaskStatus.Success;
	}
}
