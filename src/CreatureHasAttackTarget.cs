/*
 * Conditional that succeeds while the creature has an attack target. When the output variable is
 * in use, it also passes that target on.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Return success if creature has attack target set.")]
public class CreatureHasAttackTarget : BasicConditionalTask
{
    public SharedObject creatureObject;
    public SharedObject targetCreature;

    private Creature creature;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;
        // Clearing the output on start keeps a target from an earlier run from lingering when this
        // run fails.
        targetCreature.Value = null;
    }

    public override TaskStatus TaskUpdate()
    {
        if(creature.attackTarget != null)
        {
            if(targetCreature != null && !targetCreature.IsNone)
                targetCreature.Value = creature.attackTarget;

            return TaskStatus.Success;
        }

        return TaskStatus.Failure;

    }
}
