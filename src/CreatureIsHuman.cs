/*
 * Conditional that succeeds when the shared object holds a Human creature. A null or non-Creature
 * value fails instead of throwing.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns success if creature is human")]
public class CreatureIsHuman : BasicConditionalTask
{
    public SharedObject creatureObject;
    private Creature creature;

    public override void OnStart()
    {
        if (creatureObject.Value is Creature)
            creature = (Creature)creatureObject.Value;
        else
            creature = null;
    }

    public override TaskStatus TaskUpdate()
    {
        // Testing the live shared value each tick covers a value that becomes null or stops being
        // a Creature after OnStart.
        if (creatureObject.Value == null || !(creatureObject.Value is Creature))
            return TaskStatus.Failure;

        if ((creature is Human))
            return TaskStatus.Success;

        return TaskStatus.Failure;
    }
}
