/*
 * Conditional that succeeds when the shared object holds an Animal and fails for any other value.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns success if creature is animal")]
public class CreatureIsAnimal : BasicConditionalTask
{
    public SharedObject creatureObject;
    private Creature creature;

    public override void OnStart()
    {
        // A value that is not a Creature returns before the cast, which would otherwise throw. The
        // Animal test fails when the field is null.
        if(!(creatureObject.Value is Creature))
            return;

        creature = (Creature)creatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if ((creature is Animal))
            return TaskStatus.Success;

        return TaskStatus.Failure;
    }
}
