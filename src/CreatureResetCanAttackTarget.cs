/*
 * Behavior tree action that calls ResetCanAttackTarget on the creature held in a shared variable
 * and succeeds on its first update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Reset the want attack target")]
public class CreatureResetCanAttackTarget : BasicActionTask
{
    public SharedObject creatureObject;

    Creature creature;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        creature.ResetCanAttackTarget();
        return TaskStatus.Success;
    }
}
