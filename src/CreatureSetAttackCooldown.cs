/*
 * Action that applies an attack cooldown to the creature against the target creature, both cast
 * from shared objects once in OnStart. The cooldown itself is handled by
 * Creature.SetAttackCooldown, and the task succeeds in the same tick.
 */
using BehaviorDesigner.Runtime;

using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

[TaskCategory("HoW")]

[TaskDescription("Set creature cooldown")]

public class CreatureSetAttackCooldown : BasicActionTask
{

	public SharedObject creatureObject;

	public SharedObject targetCreatureObject;

	private Creature creature;

	private Creature targetCreature;

	public override void OnStart()
	{
		this.creature = (Creature)this.creatureObject.Value;
		this.targetCreature = (Creature)this.targetCreatureObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		this.creature.SetAttackCooldown(this.targetCreature);
		return TaskStatus.Success;
	}
}
