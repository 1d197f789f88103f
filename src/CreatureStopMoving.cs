/*
 * Action that calls StopMoving on the creature, which is cast from the shared object in OnStart,
 * and succeeds on its first tick.
 */
using BehaviorDesigner.Runtime;

using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

[TaskCategory("HoW")]

[TaskDescription("Stop moving of creature.")]

public class CreatureStopMoving : BasicActionTask
{

	public SharedObject creatureObject;

	private Creature creature;

	public override void OnStart()
	{
		this.creature = (Creature)this.creatureObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		this.creature.StopMoving();
		return TaskStatus.Success;
	}
}
