/*
 * Conditional that reports whether the creature is bleeding, with the creature cast from the
 * shared object once at start.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if creature is bleeding.")]
public class CreatureIsBleeding : BasicConditionalTask
{
    public SharedObject creatureObject;
    private Creature creature;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        return creature.IsBleeding ? TaskStatus.Success : TaskStatus.Failure;
    }
}
