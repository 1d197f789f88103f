/*
 * Condition that succeeds when the human has at least one entry in insideHumans, and writes that
 * entry's transform to insideTransform for later tasks.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


[TaskCategory("HoW")]
[TaskDescription("Returns Success if human triggers other human.")]
public class HumanTriggersHuman : BasicConditionalTask
{
	public SharedObject humanObject;
	public SharedTransform insideTransform;

	private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// The loop returns on its first pass, so only index 0 is ever read; an empty list fails
		// and leaves insideTransform unchanged.
		for(int i = 0; i < human.insideHumans.Count; ++i)
		{
			insideTransform.Value = human.insideHumans[i].human.CachedTransform;
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}
