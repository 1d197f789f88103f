/*
 * Behavior tree action that hides or shows the whole train on this object, as the hide flag says,
 * and succeeds at once.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Disable the renderer and lod components")]
public class HideTrain : BasicActionTask {

	TrainController train;
	public bool hide = true;

	public override void OnAwake(){
		train = GetComponent<TrainController>();
	}

	public override TaskStatus TaskUpdate () {
		train.HideRecursive(hide);

		return TaskStatus.Success;
	}
}
