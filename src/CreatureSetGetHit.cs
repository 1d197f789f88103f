/*
 * Action that sets the creature's GetHit property to the shared bool and succeeds in the same
 * tick. The creature is cast once in OnStart.
 */
using BehaviorDesigner.Runtime;

using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

[TaskCategory("HoW")]

[TaskDescription("Set creature getHit")]

public class CreatureSetGetHit : BasicActionTask
{

	public SharedObject creatureObject;

	public SharedBool value;

	private Creature creature;

	public override void OnStart()
	{
		this.creature = (Creature)this.creatureObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		this.creature.GetHit = this.value.Value;
		return TaskStatus.Success;
	}
}
