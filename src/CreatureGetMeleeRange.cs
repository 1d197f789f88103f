/*
 * Copies the creature's MeleeRange into a shared float and succeeds on every tick. The creature is
 * cast from the shared object once in OnStart.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Creature get melee attack range")]
public class CreatureGetMeleeRange : BasicActionTask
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
        range.Value = creature.MeleeRange;

        return TaskStatus.Success;
    }
}
