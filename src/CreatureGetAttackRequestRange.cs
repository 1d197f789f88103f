/*
 * Writes the creature's AttackRequestRange into a shared float on each tick and succeeds. The
 * creature is read from the shared object once, when the task starts.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Creature get attack request range")]
public class CreatureGetAttackRequestRange : BasicActionTask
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
        range.Value = creature.AttackRequestRange;

        return TaskStatus.Success;
    }
}
