/*
 * Conditional that mirrors the shared creature's canAttackTarget flag, succeeding when it is true
 * and failing otherwise.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Return success if creature has want attack target set.")]
public class CreatureCanAttackTarget : BasicConditionalTask
{
    public SharedObject creatureObject;

    private Creature creature;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // Read fresh on every tick, so the result follows the flag as it changes.
        if (creature.canAttackTarget) {
            return TaskStatus.Success;
        }
        else
            return TaskStatus.Failure;
    }
}
