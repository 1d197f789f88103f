/*
 * Conditional task that stays Running until the train on this object has a calculated path and
 * reports its destination reached, then returns Success.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Seek the target of the train position.")]
[TaskCategory("HoW")]
public class MoveTrain : BasicConditionalTask
{
	private TrainController train;

	public override void OnAwake(){
		train = gameObject.GetComponent<TrainController>();
	}

	public override TaskStatus TaskUpdate()
	{
		if (train.PathCalculated() == false || train.destinationReached == false) {
			return TaskStatus.Running;
		}
		return TaskStatus.Success;
	}
}
