/*
 * Succeeds when the shared object holds a dead creature. A missing or non-Creature value gives
 * Failure instead of an exception.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if creature is dead.")]
public class CreatureIsDead : BasicConditionalTask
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
        // Checking the live value each tick guards against the null that OnStart stores for a
        // non-Creature value.
        if (creatureObject.Value == null || !(creatureObject.Value is Creature))
            return TaskStatus.Failure;

        return creature.IsDead ? TaskStatus.Success : TaskStatus.Failure;
    }
}
