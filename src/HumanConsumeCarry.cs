/*
 * Behavior task that makes the human in humanObject consume what it carries and then succeeds at
 * once.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;

[TaskCategory("HoW")]
[TaskDescription("Human consume carry.")]
public class HumanConsumeCarry : BasicActionTask 
{
	public SharedObject humanObject;

	Human human;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		human.ConsumeCarry();
		return TaskStatus.Success;	
	}
}
