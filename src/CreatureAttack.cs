/*
 * Action that makes the shared creature attack the shared target once and reports success in the
 * same tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Attack target")]
public class CreatureAttack : BasicActionTask
{
    public SharedObject fromCreatureObject;
    public SharedObject targetCreatureObject;

    private Creature fromCreature;
    private GameEntity toCreature;

    public override void OnStart()
    {
        fromCreature = (Creature)fromCreatureObject.Value;
        // Cast to GameEntity, not Creature, so the target may be any game entity the shared object
        // holds.
        toCreature = (GameEntity)targetCreatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        fromCreature.Attack(toCreature, false);
        return TaskStatus.Success;
    }
}
