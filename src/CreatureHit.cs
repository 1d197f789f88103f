/*
 * Makes the target creature take a hit from the attacking creature, both read from shared
 * variables at start. Hit returning true gives Success, and false gives Failure.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Hit target creature")]
public class CreatureHit : BasicActionTask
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
        if(toCreature.Hit(fromCreature))
            return TaskStatus.Success;
        else
            return TaskStatus.Failure;
    }
}
