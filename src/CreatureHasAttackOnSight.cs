/*
 * Conditional that succeeds while the creature's AttackOnSight flag is true and fails otherwise.
 * The creature is taken from the shared object once, when the task starts.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Return success if creature has attack on sight.")]
public class CreatureHasAttackOnSight : BasicConditionalTask
{
    public SharedObject creatureObject;

    private Creature creature;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (creature.AttackOnSight == true) return TaskStatus.Success;
        
        return TaskStatus.Failure;
    }
}
