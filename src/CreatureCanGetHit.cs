/*
 * Conditional that mirrors the shared creature's getHit flag, succeeding when it is true and
 * failing otherwise, re-read on every tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Get creature getHit")]
public class CreatureCanGetHit : BasicConditionalTask
{
    public SharedObject creatureObject;

    private Creature creature;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (creature.getHit)
        {
            return TaskStatus.Success;
        }
        else
            return TaskStatus.Failure;
    }
}
