/*
 * Conditional that asks the target creature whether the attacking creature may attack it,
 * succeeding only when AttackPermission returns true.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Attack target creature")]
public class CreatureAskForAttackPermission : BasicConditionalTask
{
    public SharedObject fromCreatureObject;
    public SharedObject targetCreatureObject;

    private Creature fromCreature;
    private Creature toCreature;

    public override void OnStart()
    {
        fromCreature = (Creature)fromCreatureObject.Value;
        toCreature = (Creature)targetCreatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // The target creature decides, not the attacker, so the rule is whatever the target's
        // AttackPermission implements.
        if (toCreature.AttackPermission(fromCreature))
            return TaskStatus.Success;
        else
            return TaskStatus.Failure;
    }
}
