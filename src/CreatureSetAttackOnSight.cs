/*
 * Action that copies the shared bool into the creature's AttackOnSight property and succeeds in a
 * single tick. The creature is resolved once in OnStart.
 */
using BehaviorDesigner.Runtime;

using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

[TaskCategory("HoW")]

[TaskDescription("Set creature attackOnSight")]

public class CreatureSetAttackOnSight : BasicActionTask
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
		this.creature.AttackOnSight = this.value.Value;
		return TaskStatus.Success;
	}
}
