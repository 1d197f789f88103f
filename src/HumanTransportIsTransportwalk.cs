/*
 * Behavior tree condition that succeeds only when the human has a current transport whose
 * TransportId is not -1 and whose resource type and amount GameManager classifies as
 * transportwalk.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if transport is equal with transportwalk resource.")]
public class HumanTransportIsTransportwalk : BasicConditionalTask
{
	public SharedObject humanObject;


    private Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		// A missing transport or an id of -1 fails before GameManager is asked, so a null
		// transport is never dereferenced.
		if(human.currentTransport == null ||
		   human.currentTransport.TransportId == -1)
			return TaskStatus.Failure;

		if(GameManager.ResourceIsTransportwalk(human.currentTransport.ResourceEntityType,human.currentTransport.Amount))
			return TaskStatus.Success;
		
		return TaskStatus.Failure;
	}
}
