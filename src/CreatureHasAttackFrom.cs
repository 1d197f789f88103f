/*
 * Conditional that returns Failure on every tick, whatever the state of either creature. OnStart
 * only casts the first shared object to a Creature.
 */
using UnityEngine;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Return success if creature has attack from set.")]
public class CreatureHasAttackFrom : BasicConditionalTask
{
    public SharedObject creatureObject;
    public SharedObject fromCreature;

    private Creature creature;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        return TaskStatus.Failure;
    }
}
