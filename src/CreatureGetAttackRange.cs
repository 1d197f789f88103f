/*
 * Copies the creature's AttackRange into a shared float on each tick and succeeds. The creature is
 * cast once in OnStart, so the shared object must hold a Creature.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Creature get attack range")]
public class CreatureGetAttackRange : BasicActionTask
{
    public SharedObject creatureObject;
    public SharedFloat range;

    private Creature creature;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        range.Value = creature.AttackRange;

        return TaskStatus.Success;
    }
}
